/*
 * String and locale helpers: they capitalize a first letter, check an email address with a regex,
 * test the device region against a fixed list, and choose a price or a localized "free" message.
 * The methods keep no state. The regex and the ResourceLoader are built anew on each call.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using Windows.ApplicationModel.Resources;

namespace BravaNor.Libs.Helpers
{
	public class ProcessStringsSDK
	{
		public string FormatFirstCharUpper(string toFormat)
		{
			if (toFormat == null || toFormat.Equals(""))
			{
				return "";
			}

			// ToUpper uses the current culture. For example, "hello" becomes "Hello", and a
			// one-character input returns only that letter upper-cased because Substring(1) is
			// empty.
			return toFormat.Substring(0, 1).ToUpper() + toFormat.Substring(1);
		}

		public bool IsValidEmail(string email)
		{
			// IgnorePatternWhitespace drops the line break and indentation inside the pattern, so
			// the TLD alternatives join directly onto the escaped dot.
			Regex regex = new Regex(
				@"^[-a-zA-Z0-9_][-.a-zA-Z0-9_]*@[-.a-zA-Z0-9]+(\.[-.a-zA-Z0-9]+)*\.
                (com|edu|info|gov|int|mil|net|org|biz|name|museum|coop|aero|pro|tv|[a-zA-Z]{2})$",
				RegexOptions.IgnorePatternWhitespace);
			return !string.IsNullOrEmpty(email) && regex.IsMatch(email);
		}

		public bool IsEuropeanRegion()
		{
			string[] europeanRegionCodes = { "AD", "AL", "AN", "AT", "BA", "BE", "BG", "BY", "CH", "CS", "CY", "CZ", "DE", "DK", "EE", "ES", "FI", "FK", "FO", "FR", "GB", "GF", "GI", "GL", "GP", "GR", "HR", "HU", "IE", "IS", "IT", "LI", "LT", "LU", "LV", "MC", "MD", "MK", "MQ", "MT", "NC", "NF", "NL", "NO", "PF", "PL", "PT", "RO", "SE", "SI", "SK", "SM", "TR", "UA", "VA", "YU" };
			string isoCode = RegionInfo.CurrentRegion.TwoLetterISORegionName;

			foreach (string regionCode in europeanRegionCodes)
			{
				if (String.Compare(isoCode, regionCode) == 0)
				{
					return true;
				}
			}

			return false;
		}

		public string GetDiscountMessage(string oldPrice, string NewPrice, double NewPriceValue)
		{
			ResourceLoader strings = new ResourceLoader();

			// the app is free
			if (string.Compare(oldPrice, NewPrice) == 0 && NewPriceValue == 0)
			{
				return strings.GetString("Free");
			}

			// Any non-zero price returns NewPrice unchanged. A zero price whose two strings differ
			// falls through to "NowFree".
			if (NewPriceValue != 0)
			{
				return NewPrice;
			}

			// the app was not free and now it is
			return strings.GetString("NowFree");
		}
	}
}
