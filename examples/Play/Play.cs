// Plays the host's part that Unity plays for the Phantom games, and no more: it builds a game's
// scene on the UnityEngine stand-in and plays frames of 1/60 s on commands read one a line:
//   mouse X Y | click | press KEY | hold KEY | release KEY | wait MS | show
// and prints "screenshot <file name>" when a game asks for one (no image: nothing is rendered).
// Usage: Play <Game> [<Game> ...]   (level 0 first, then levels 1, 2, ... for Application.LoadLevel)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Play
{
	public static readonly string[] Games = { "Adventure", "RockPaperScissors", "WhackGame", "CupShuffle", "Lumberjack", "GameTemplate",
		"CircleofDeath", "CircleofDeathLoading", "Minesweep", "MistakeSpotter", "PowerUp", "ArcadeMode", "MineralMadnessLobby",
		"AsteroidShooter", "ClickEm", "CryptoPhoto" };

	public const float FrameTime = 1f / 60f;

	public Type[] levels;
	public PhantomGame game;
	public bool quit;

	public Play(params Type[] levels)
	{
		this.levels = levels;
		Application.levelCount = levels.Length;
		Time.time = 0f; // a new run; time goes on across levels
		LoadLevel(0);
	}

	// The scene as a Unity scene holds it: a GameController, and ParentObject with the game (its
	// Texture2D fields set to blank placeholders named after them before its Awake) and a GameRenderer.
	public void LoadLevel(int level)
	{
		Engine.Reset();
		Screen.width = 1280;
		Screen.height = 720;
		new GameObject("GameController").AddComponent<GameController>();
		GameObject parent = new GameObject("ParentObject");
		parent.active = false;
		game = (PhantomGame)parent.AddComponent(levels[level]);
		foreach (FieldInfo field in levels[level].GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (field.FieldType == typeof(Texture2D))
			{
				Texture2D placeholder = new Texture2D(256, 256);
				placeholder.name = field.Name;
				field.SetValue(game, placeholder);
			}
		parent.AddComponent<GameRenderer>();
		parent.active = true;
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count && !quit; i++)
		{
			Engine.Frame(FrameTime);
			if (Application.screenshotRequested != null)
			{
				Console.WriteLine("screenshot " + Application.screenshotRequested);
				Application.screenshotRequested = null;
			}
			if (Application.quitRequested)
				quit = true;
			else if (Application.levelRequested >= 0)
				LoadLevel(Application.levelRequested);
		}
	}

	// Plays one command; false when the line can't be read.
	public bool Command(string line)
	{
		string[] words = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		float x, y;
		KeyCode key;
		if (words.Length == 3 && words[0] == "mouse" && Number(words[1], out x) && Number(words[2], out y))
		{
			SetMouse(x, y);
			Frames(1);
		}
		else if (words.Length == 1 && words[0] == "click")
		{
			Input.SetMouseButton(0, true);
			Frames(1);
			Input.SetMouseButton(0, false);
			Frames(1);
		}
		else if (words.Length == 2 && words[0] == "wait" && Number(words[1], out x))
			Frames((int)Math.Round(x / 1000f / FrameTime));
		else if (words.Length == 2 && words[0] != "mouse" && Enum.TryParse(words[1], out key) && Enum.IsDefined(typeof(KeyCode), key))
		{
			if (words[0] == "press")
			{
				Input.SetKey(key, true);
				Frames(1);
				Input.SetKey(key, false);
			}
			else if (words[0] == "hold" || words[0] == "release")
				Input.SetKey(key, words[0] == "hold");
			else
				return false;
			Frames(1);
		}
		else if (words.Length == 1 && words[0] == "show")
			foreach (string shown in Show())
				Console.WriteLine(shown);
		else
			return false;
		return true;
	}

	// (x, y) in the game's 0..1 screen, y down, turned into Unity's pixel mousePosition.
	public static void SetMouse(float x, float y)
	{
		Input.mousePosition = new Vector3(0f, 0f, 0f);
		PhantomPoint p0 = PhantomUtil.GetCurrentMouseCoord();
		Input.mousePosition = new Vector3(1f, 1f, 0f);
		PhantomPoint p1 = PhantomUtil.GetCurrentMouseCoord();
		Input.mousePosition = new Vector3((x - p0.x) / (p1.x - p0.x), (y - p0.y) / (p1.y - p0.y), 0f);
	}

	// What is on screen, back to front: each visible object by its texture's name ("quad" for a
	// coloured quad) and the uv part shown, or a text by what it says in the game's font on that
	// texture, with its centre and size in 0..1 screen units, its alpha and, if turned, its rotation.
	public static List<string> Show()
	{
		List<PhantomFont> fonts = new List<PhantomFont>();
		GameObject parent = GameObject.Find("ParentObject");
		PhantomGame game = parent == null ? null : parent.GetComponent<PhantomGame>();
		for (Type type = game == null ? null : game.GetType(); type != null; type = type.BaseType)
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				if (field.FieldType == typeof(PhantomFont) && field.GetValue(game) != null)
					fonts.Add((PhantomFont)field.GetValue(game));
		PhantomPoint w0 = DrawUtils.ConvertScreenSpacePointToWorldSpace(new PhantomPoint(0f, 0f));
		PhantomPoint w1 = DrawUtils.ConvertScreenSpacePointToWorldSpace(new PhantomPoint(1f, 1f));
		List<KeyValuePair<float, string>> shown = new List<KeyValuePair<float, string>>();
		foreach (GameObject go in Engine.LiveObjects())
		{
			MeshFilter filter = go.GetComponent<MeshFilter>();
			if (!go.active || go.renderer == null || filter == null || filter.mesh == null || filter.mesh.vertices.Length == 0)
				continue;
			Mesh mesh = filter.mesh;
			Transform t = go.transform;
			float left = float.MaxValue, right = float.MinValue, top = float.MaxValue, bottom = float.MinValue;
			float u0 = float.MaxValue, u1 = float.MinValue, v0 = float.MaxValue, v1 = float.MinValue;
			for (int i = 0; i < mesh.vertices.Length; i++)
			{
				float sx = (t.position.x + mesh.vertices[i].x * t.localScale.x - w0.x) / (w1.x - w0.x);
				float sy = (t.position.y + mesh.vertices[i].y * t.localScale.y - w0.y) / (w1.y - w0.y);
				left = Math.Min(left, sx);
				right = Math.Max(right, sx);
				top = Math.Min(top, sy);
				bottom = Math.Max(bottom, sy);
				if (i < mesh.uv.Length)
				{
					u0 = Math.Min(u0, mesh.uv[i].x);
					u1 = Math.Max(u1, mesh.uv[i].x);
					v0 = Math.Min(v0, mesh.uv[i].y);
					v1 = Math.Max(v1, mesh.uv[i].y);
				}
			}
			Material material = go.renderer.material;
			float alpha = material.color.a * (mesh.colors.Length > 0 ? mesh.colors[0].a : 1f);
			PhantomFont font = fonts.FirstOrDefault(f => material.mainTexture != null && f.GetFontTexture() == material.mainTexture);
			string what = font != null ? "text \"" + Text(font, mesh.uv) + "\"" : string.Format(CultureInfo.InvariantCulture,
				"{0} uv {1:0.####} {2:0.####} {3:0.####} {4:0.####}", material.mainTexture != null ? material.mainTexture.name : "quad", u0, 1f - v1, u1 - u0, v1 - v0);
			float turn = ((-t.localRotation.eulerAngles.z) % 360f + 360f) % 360f;
			shown.Add(new KeyValuePair<float, string>(t.position.z, string.Format(CultureInfo.InvariantCulture,
				"{0} at {1:0.####} {2:0.####} size {3:0.####} {4:0.####} alpha {5:0.###}{6}", what, (left + right) / 2f, (top + bottom) / 2f,
				right - left, bottom - top, alpha, turn == 0f ? "" : string.Format(CultureInfo.InvariantCulture, " rotation {0:0.##}", turn))));
		}
		return shown.OrderByDescending(s => s.Key).Select(s => s.Value).ToList();
	}

	// What a text mesh says: each glyph quad's uv (bottom left, top left, top right, ...) read back
	// as the font's character, or '?'.
	static string Text(PhantomFont font, Vector2[] uv)
	{
		string text = "";
		for (int i = 0; i + 3 < uv.Length; i += 4)
		{
			char glyph = '?';
			for (char c = ' '; c <= '~'; c++)
			{
				PhantomRect r = font.GetCharUVRect(c);
				if (r.x == uv[i].x && 1 - r.y == uv[i + 1].y && r.x + r.w == uv[i + 2].x)
				{
					glyph = c;
					break;
				}
			}
			text += glyph;
		}
		return text;
	}

	static bool Number(string word, out float value)
	{
		return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
	}

	public static int Main(string[] args)
	{
		List<Type> levels = new List<Type>();
		foreach (string name in args)
		{
			Type type = typeof(Base2DGame).Assembly.GetType(name);
			if (Array.IndexOf(Games, name) < 0 || type == null)
			{
				Console.Error.WriteLine("Unknown game '" + name + "'. Games: " + string.Join(", ", Games));
				return 1;
			}
			levels.Add(type);
		}
		if (levels.Count == 0)
		{
			Console.Error.WriteLine("Usage: Play <Game> [<Game> ...]. Games: " + string.Join(", ", Games));
			return 1;
		}
		Play play = new Play(levels.ToArray());
		string line;
		while (!play.quit && (line = Console.ReadLine()) != null)
			if (line.Trim().Length > 0 && !play.Command(line))
				Console.Error.WriteLine("Can't read: " + line);
		return 0;
	}
}
