// Stand-in for NGUI 2.x (UIFont): measures printed text; there are no glyphs, every character is half a line wide.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	/// <summary>Size of the printed text in lines (NGUI 2: pixels divided by the font size).</summary>
	public Vector2 CalculatePrintedSize (string text, bool encoding)
	{
		return Measure(text, encoding);
	}

	internal static Vector2 Measure (string text, bool encoding)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		int lines = 1, chars = 0, widest = 0;

		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (c == '\n')
			{
				++lines;
				chars = 0;
				continue;
			}
			// NGUI color codes: [RRGGBB] and [-] are not printed.
			if (encoding && c == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') { i += 2; continue; }
				if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text.Substring(i + 1, 6))) { i += 7; continue; }
			}
			if (++chars > widest) widest = chars;
		}
		return new Vector2(widest * 0.5f, lines);
	}

	static bool IsHex (string s)
	{
		foreach (char c in s)
			if (!System.Uri.IsHexDigit(c)) return false;
		return true;
	}
}
