/*
 * String helpers for stripping all whitespace and parsing separated integer lists.
 */
using System.Collections.Generic;

namespace STExtensions
{
	public static class StringExtensions
	{
		public static string RemoveWhiteSpace(this string value)
		{
			if (string.IsNullOrEmpty(value)) { return value; }

			var builder = new System.Text.StringBuilder(value.Length);
			for (int i = 0; i < value.Length; i++)
			{
				if (char.IsWhiteSpace(value[i]) == false) { builder.Append(value[i]); }
			}
			return builder.ToString();
		}

		/// <summary>
		/// 구분자로 나뉜 정수 목록을 읽어 result 에 더한다
		/// </summary>
		public static void GetInts(this string value, char separator, ref List<int> result)
		{
			if (string.IsNullOrEmpty(value)) { return; }

			string[] values = value.Split(separator);
			for (int i = 0; i < values.Length; i++)
			{
				int number;
				// Entries that fail to parse, such as the empty part in "1,,2", are skipped.
				// Results are appended, not cleared, so the list must already exist.
				if (int.TryParse(values[i], out number)) { result.Add(number); }
			}
		}
	}
}
