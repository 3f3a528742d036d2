/*
 * Parses an enum name, treating spaces as underscores: "Hard Mode" matches Hard_Mode. An exact
 * name wins; otherwise the first case-insensitive match; failure yields default(T).
 */
using System;


public class EnumUtilites
{
	public static bool TryParse<T>(string strType, out T result)
	{
		string str = strType.Replace(' ', '_');
		if (Enum.IsDefined(typeof(T), str))
		{
			result = (T)Enum.Parse(typeof(T), str, true);
			return true;
		}
		else
		{
			foreach (string value in Enum.GetNames(typeof(T)))
			{
				if (value.Equals(str, StringComparison.OrdinalIgnoreCase))
				{
					result = (T)Enum.Parse(typeof(T), value);
					return true;
				}
			}
		}

		result = default(T);
		return false;
	}
}
