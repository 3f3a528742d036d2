/*
 * Base for table rows, with static parsers that turn spreadsheet cell text into typed field
 * values. A cell that fails to parse gets a fixed fallback: NaN for float, int.MinValue for int,
 * null for the nullable forms, false for bool and TimeSpan.Zero for durations. The value-returning
 * helpers wrap the out-parameter overloads, and constructors can also point those overloads
 * straight at a field.
 */
using System;
using System.Globalization;

namespace Assets.Scripts.GoogleDrive
{
	public abstract class GoogleDocsTableItem
	{
		#region Methods

		public static int ParseInt(string s)
		{
			int result;
			Parse(s, out result);
			return result;
		}			

		public static int? ParseNullableInt(string s)
		{
			int? result;
			Parse(s, out result);
			return result;
		}	

		public static float ParseFloat(string s)
		{
			float result;
			Parse(s, out result);
			return result;
		}

		public static float? ParseNullableFloat(string s)
		{
			float? result;
			Parse(s, out result);
			return result;
		}

		public static bool ParseBool(string s)
		{
			bool result;
			Parse(s, out result);
			return result;
		}

		public static TimeSpan ParseTimeSpan(string s)
		{
			TimeSpan result;
			Parse(s, out result);
			return result;
		}

		public static TimeSpan ParseTimeSpanAsSeconds(string s)
		{
			TimeSpan result;
			ParseAsSeconds(s, out result);
			return result;
		}

		public static void Parse(string s, out float value)
		{
			// Floats always read with the invariant culture, so '1.5' means one and a half
			// whatever the device locale. NumberStyles.Any also accepts thousands separators and
			// exponents.
			if(!float.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
			{
				value = float.NaN;
			}
		}

		public static void Parse(string s, out float? value)
		{
			float result;
			if(float.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
			{
				value = result;
			}
			else
			{
				value = null;
			}
		}		

		public static void Parse(string s, out int value)
		{
			// Integers use the current culture, unlike the float parsers above.
			if(!int.TryParse(s, out value))
			{
				value = int.MinValue;
			}
		}

		public static void Parse(string s, out int? value)
		{
			int result;
			if(int.TryParse(s, out result))
			{
				value = result;
			}
			else
			{
				value = null;
			}
		}

		public static void Parse(string s, out bool value)
		{
			if(!bool.TryParse(s, out value))
			{
				int result;
				// This fallback handles cells that are not 'true' or 'false' in any case. '1' or
				// '3' give true, while '0', '-1', blank or 'yes' give false.
				value = int.TryParse(s, out result) && result > 0;
			}
		}
		
		public static void Parse(string s, out TimeSpan ts)
		{
			if(!TimeSpan.TryParse(s.Replace(" ", string.Empty), out ts))
			{
				ts = TimeSpan.Zero;
			}
		}

		public static void ParseAsSeconds(string s, out TimeSpan ts)
		{
			float result = ParseFloat(s);
			ts = float.IsNaN(result) ? TimeSpan.Zero : TimeSpan.FromSeconds(result);
		}

		#endregion

	}
}
