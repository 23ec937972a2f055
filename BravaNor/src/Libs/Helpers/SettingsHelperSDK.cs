/*
 * Seeds first-run defaults in local app settings: the last launch as a UTC file time, zero
 * launches, and not notified. SetSettingKey writes only keys that are still unset, so repeated
 * calls keep any stored values.
 */
using System;
using Windows.Storage;

namespace BravaNor.Libs.Helpers
{
	public class SettingsHelperSDK : AbstractSettingsHelperSDK
	{
		public void InitSettings()
		{
			DeviceInfosHelper.GetDeviceID();

			SetSettingKey(AS20082013DATE_LAST_LAUNCH, DateTime.UtcNow.ToFileTimeUtc());
			SetSettingKey(AS20082013NUMBER_OF_LAUNCHES, 0);
			SetSettingKey(AS20082013INSTALL_NOTIFIED, false);
		}

		private void SetSettingKey(string key, object value)
		{
			if (ApplicationData.Current.LocalSettings.Values[key] == null)
			{
				ApplicationData.Current.LocalSettings.Values[key] = value;
			}
		}
	}
}
