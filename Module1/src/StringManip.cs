using System.Collections.Specialized;

namespace CSGeneral
{
	public static class StringManip
	{
		/// <summary>
		/// Splits the text at each character of Delimiters that stands outside double quotes. The
		/// quotes stay in the items, the items are not trimmed, and an empty text gives no items.
		/// </summary>
		public static StringCollection SplitStringHonouringQuotes(string Text, string Delimiters)
		{
			StringCollection items = new StringCollection();
			if (Text.Length == 0)
			{
				return items;
			}
			bool inQuotes = false;
			int start = 0;
			for (int i = 0; i < Text.Length; i++)
			{
				if (Text[i] == '"')
				{
					inQuotes = !inQuotes;
				}
				else if (!inQuotes && Delimiters.IndexOf(Text[i]) >= 0)
				{
					items.Add(Text.Substring(start, i - start));
					start = i + 1;
				}
			}
			items.Add(Text.Substring(start));
			return items;
		}
	}
}
