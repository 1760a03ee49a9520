using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

// Reads a line of Play.Show() back as its numbers: uv x y w h, centre x y, size w h, alpha;
// or, for a text, what it says.
public static class Shown
{
	/// <summary>
	/// Word positions in "name uv x y w h at x y size w h alpha a", skipping the name and the words
	/// uv, at, size and alpha; a name with a space would shift them.
	/// </summary>
	static readonly int[] numberWords = { 2, 3, 4, 5, 7, 8, 10, 11, 13 };

	public static float[] Numbers(string line)
	{
		string[] words = line.Split(' ');
		return numberWords.Select(i => float.Parse(words[i], CultureInfo.InvariantCulture)).ToArray();
	}

	// What a text line says.
	static string Said(string line)
	{
		// "text \"" is 6 characters; LastIndexOf lets the text itself contain a quote.
		return line.Substring(6, line.LastIndexOf("\" at ") - 6);
	}

	// The texts on screen, back to front.
	public static List<string> Texts()
	{
		return Play.Show().Where(l => l.StartsWith("text \"")).Select(Said).ToList();
	}

	// The text centred near (x, y), or null.
	public static string Text(float x, float y)
	{
		foreach (string line in Play.Show().Where(l => l.StartsWith("text \"")))
		{
			// The two words after the closing quote and "at" are the centre.
			float[] at = line.Substring(line.LastIndexOf("\" at ") + 5).Split(' ').Take(2).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray();
			if (Math.Abs(at[0] - x) < 0.002f && Math.Abs(at[1] - y) < 0.002f)
				return Said(line);
		}
		return null;
	}
}
