// Stand-in for Unity's UnityEngine (not rebuilt): time, screen, input fed by the host, application, resources and logging.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// Every frame lasts exactly 0.02 seconds here, unlike Unity, where deltaTime follows the
		/// real frame time.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Only stored: deltaTime and the clock Host advances ignore it, unlike Unity, where
		/// timeScale scales them.
		/// </summary>
		public static float timeScale = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// The screen is fixed at 1024 by 768 here, unlike Unity, which reports the real window
		/// size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static float dpi { get; set; }
		public static bool showCursor = true;
		public static bool lockCursor;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public static class Input
	{
		internal static HashSet<KeyCode> Held = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> Down = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> Up = new HashSet<KeyCode>();
		internal static bool[] Buttons = new bool[3], ButtonsDown = new bool[3], ButtonsUp = new bool[3];
		internal static Vector3 Mouse, MouseDelta;
		internal static float Scroll;
		internal static List<Touch> Touches = new List<Touch>();
		static Dictionary<string, KeyCode[]> buttons;

		public static Vector3 mousePosition { get { return Mouse; } }
		public static bool anyKeyDown { get { return Down.Count > 0 || ButtonsDown.Any(b => b); } }
		public static bool anyKey { get { return Held.Count > 0 || Buttons.Any(b => b); } }
		public static Touch[] touches { get { return Touches.ToArray(); } }
		public static int touchCount { get { return Touches.Count; } }

		public static bool GetKey(KeyCode k) { return Held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return Down.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return Up.Contains(k); }
		public static bool GetMouseButton(int b) { return Buttons[b]; }
		public static bool GetMouseButtonDown(int b) { return ButtonsDown[b]; }
		public static bool GetMouseButtonUp(int b) { return ButtonsUp[b]; }

		public static float GetAxis(string axis)
		{
			switch(axis)
			{
				case "Horizontal": return Pair(KeyCode.D, KeyCode.A) + Pair(KeyCode.RightArrow, KeyCode.LeftArrow);
				case "Vertical": return Pair(KeyCode.W, KeyCode.S) + Pair(KeyCode.UpArrow, KeyCode.DownArrow);
				case "Mouse X": return MouseDelta.x * 0.1f;
				case "Mouse Y": return MouseDelta.y * 0.1f;
				case "Mouse ScrollWheel": return Scroll;
			}
			throw new ArgumentException("Input Axis " + axis + " is not setup.");
		}
		static float Pair(KeyCode plus, KeyCode minus) { return (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0); }

		public static bool GetButtonDown(string name) { return Button(name).Any(GetKeyDown); }
		public static bool GetButton(string name) { return Button(name).Any(GetKey); }

		static KeyCode[] Button(string name)
		{
			if(buttons == null)
			{
				buttons = new Dictionary<string, KeyCode[]>();
				// Button names map to keys from a text file of name = key, key lines, read once on
				// first use; Unity takes them from its Input Manager settings instead.
				string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "InputManager.txt");
				foreach(string line in File.ReadAllLines(file))
				{
					string[] parts = line.Split('=');
					if(parts.Length != 2 || line.TrimStart().StartsWith("#")) continue;
					buttons[parts[0].Trim()] = parts[1].Split(',').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k.Trim(), true)).ToArray();
				}
			}
			KeyCode[] keys;
			if(!buttons.TryGetValue(name, out keys)) throw new ArgumentException("Input Button " + name + " is not setup.");
			return keys;
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName { get; internal set; }
		public static bool isEditor { get { return false; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		internal static bool QuitRequested;
		internal static string LevelRequested;

		/// <summary>
		/// Only logs the address, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { QuitRequested = true; }
		public static void LoadLevel(string name) { LevelRequested = name; }
		public static void CaptureScreenshot(string file) { CaptureScreenshot(file, 1); }
		public static void CaptureScreenshot(string file, int superSize)
		{
			file = Path.GetFullPath(file.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(file);
			if(!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			int f = Math.Max(1, superSize);
			// Writes a black image of the screen size times superSize, not the rendered frame that
			// Unity captures.
			File.WriteAllBytes(file, Png.Blank(Screen.width * f, Screen.height * f));
			Debug.Log("Screenshot " + file);
		}
	}

	/// <summary>A blank (black) PNG, enough for a screenshot file of the right size.</summary>
	static class Png
	{
		internal static byte[] Blank(int w, int h)
		{
			MemoryStream raw = new MemoryStream();
			using(System.IO.Compression.ZLibStream z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Fastest, true))
			{
				byte[] row = new byte[w * 3 + 1];
				for(int y = 0; y < h; y++) z.Write(row, 0, row.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			Big(header, 0, w);
			Big(header, 4, h);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void Big(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach(byte b in data)
			{
				c ^= b;
				for(int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
			}
			return c ^ 0xFFFFFFFF;
		}
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4], crc = new byte[4];
			Big(len, 0, data.Length);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			Big(crc, 0, (int)Crc(body));
			s.Write(len, 0, 4);
			s.Write(body, 0, body.Length);
			s.Write(crc, 0, 4);
		}
	}

	public class TextAsset : Object
	{
		public string text;
		public TextAsset() { }
		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if(!Directory.Exists(dir)) return null;
			foreach(string file in Directory.GetFiles(dir).OrderBy(f => f))
			{
				if(Path.GetFileNameWithoutExtension(file) != name) continue;
				string ext = Path.GetExtension(file).ToLowerInvariant();
				Object o = null;
				// Only .xml and .txt text assets and .wav clips are found; other files give null,
				// unlike Unity, which loads any asset in a Resources folder.
				if((ext == ".xml" || ext == ".txt") && type.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset(File.ReadAllText(file));
				else if(ext == ".wav" && type.IsAssignableFrom(typeof(AudioClip))) o = AudioClip.FromWav(File.ReadAllBytes(file));
				if(o != null)
				{
					o.name = name;
					return o;
				}
			}
			return null;
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
	}

	public static class Debug
	{
		public static Action<string> Output = Console.WriteLine;
		public static void Log(object message) { Output(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Output("Warning: " + message); }
		public static void LogError(object message) { Output("Error: " + message); }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		/// <summary>
		/// Only logs the path and returns true at once, unlike Unity, which plays the movie.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode control, FullScreenMovieScalingMode scaling)
		{
			Debug.Log("PlayFullScreenMovie: " + path);
			return true;
		}
	}
}
