/*
 * Formats scores with comma group separators in any locale: 1234567 gives "1,234,567".
 */
using System.Globalization;

public static class PointsSystem
{
	public static string FormatScore(int score)
	{
		return score.ToString("N0", CultureInfo.InvariantCulture);
	}
}
