/*
 * Base for view models that raises property-change notifications and reads the current UI
 * culture's region and language through static getters, each keeping its last successful value.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace BravaNor.ViewModels
{
	public abstract class ViewModelBase : AbstractAdManager, INotifyPropertyChanged
	{
		private static string _country = string.Empty;
		private static string _language = string.Empty;
		protected string AppKey = string.Empty;
		protected string AppID = string.Empty;

		public static string Country
		{
			get
			{
				try
				{
					// For "nb-NO" this yields "NO"; a name without a hyphen throws, and the catch
					// keeps the previous value, initially empty.
					_country = CultureInfo.CurrentUICulture.Name.Split('-')[1];
				}
				catch (Exception)
				{
				}
				return _country;
			}
		}

		public static string Language
		{
			get
			{
				try
				{
					_language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
				}
				catch (Exception)
				{
				}
				return _language;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string name)
		{
			// Returns quietly when nothing has subscribed.
			if (PropertyChanged == null)
				return;
			PropertyChanged(this, new PropertyChangedEventArgs(name));
		}
	}
}
