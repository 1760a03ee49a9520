using System.Globalization;
using System.Linq;

// Reads a line of Play.Show() back as its numbers: uv x y w h, centre x y, size w h, alpha.
public static class Shown
{
	static readonly int[] numberWords = { 2, 3, 4, 5, 7, 8, 10, 11, 13 };

	public static float[] Numbers(string line)
	{
		string[] words = line.Split(' ');
		return numberWords.Select(i => float.Parse(words[i], CultureInfo.InvariantCulture)).ToArray();
	}
}
