// Stand-in for Unity's UnityEngine (not rebuilt): the small driver through which the host (the example and the tests) builds a scene, runs frames, feeds input and reads the recorded screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Rebuilds a scene by name; the host sets it so that Application.LoadLevel works.</summary>
		public static Action<string> LoadLevel;

		/// <summary>Clears everything and starts a scene whose objects are then built; components wake when EndScene is called.</summary>
		public static void BeginScene(string name)
		{
			Scene.Clear();
			Physics.Clear();
			GUI.Reset();
			Input.Held.Clear();
			Input.Touches.Clear();
			Input.Buttons = new bool[3];
			Application.QuitRequested = false;
			Application.LevelRequested = null;
			Application.loadedLevelName = name;
			Scene.Loading = true;
		}
		public static void EndScene() { Scene.EndLoading(); }

		/// <summary>Resets the clock and the pointer too: for a fresh start (a test, the program's start).</summary>
		public static void NewScene(string name)
		{
			BeginScene(name);
			Time.time = 0;
			Time.frameCount = 0;
			Input.Mouse = new Vector3(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2, 0);
		}

		public static bool QuitRequested { get { return Application.QuitRequested; } }
		public static IList<GUI.Drawn> Screen { get { return GUI.Record.ToList(); } }
		public static IList<GameObject> Objects { get { return Scene.Objects.Where(g => g.activeInHierarchy).ToList(); } }

		public static void Frame()
		{
			Scene.Each("Update");
			foreach(GameObject g in Scene.Objects.ToList())
				if(g.activeInHierarchy)
					foreach(ITicking t in g.components.OfType<ITicking>().ToList()) t.Tick(Time.deltaTime);
			Physics.Triggers();
			Scene.Each("LateUpdate");
			GUI.BeginFrame();
			Scene.Each("OnGUI");
			Scene.Flush();
			Input.Down.Clear();
			Input.Up.Clear();
			Input.ButtonsDown = new bool[3];
			Input.ButtonsUp = new bool[3];
			Input.MouseDelta = Vector3.zero;
			Input.Scroll = 0;
			GUI.Typed = "";
			Input.Touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for(int i = 0; i < Input.Touches.Count; i++)
			{
				Touch t = Input.Touches[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				Input.Touches[i] = t;
			}
			Time.time += Time.deltaTime;
			Time.frameCount++;
			if(Application.LevelRequested != null && LoadLevel != null)
			{
				string level = Application.LevelRequested;
				Application.LevelRequested = null;
				LoadLevel(level);
			}
		}

		static int Frames(float seconds) { return Mathf.Max(1, Mathf.RoundToInt(seconds / Time.deltaTime)); }

		/// <summary>A GUI point (origin top left) as Input sees it (origin bottom left).</summary>
		static Vector3 FromTop(float x, float y) { return new Vector3(x, UnityEngine.Screen.height - y, 0); }

		static void Point(Vector3 p)
		{
			Input.MouseDelta = p - Input.Mouse;
			Input.Mouse = p;
		}

		public static void Run(float seconds)
		{
			int frames = Frames(seconds);
			for(int i = 0; i < frames && !QuitRequested; i++) Frame();
		}

		/// <summary>Presses a key for one frame, or holds it for the seconds given, then lets it go.</summary>
		public static void Key(KeyCode key, float seconds = 0)
		{
			Input.Held.Add(key);
			Input.Down.Add(key);
			int frames = Frames(seconds);
			for(int i = 0; i < frames; i++) Frame();
			Input.Held.Remove(key);
			Input.Up.Add(key);
		}

		/// <summary>Moves the pointer to screen coordinates with the origin at the top left, as the GUI sees them.</summary>
		public static void Mouse(float x, float y)
		{
			Point(FromTop(x, y));
			Frame();
		}

		/// <summary>Moves the pointer there (a frame) if it is elsewhere, presses the button for one frame and releases it in the next.</summary>
		public static void Click(float x, float y, int button = 0)
		{
			if(FromTop(x, y) != Input.Mouse) Mouse(x, y);
			Input.Buttons[button] = true;
			Input.ButtonsDown[button] = true;
			Frame();
			Input.Buttons[button] = false;
			Input.ButtonsUp[button] = true;
			Frame();
		}

		/// <summary>Drags with a button held from where the pointer is to a point, over the seconds given.</summary>
		public static void Drag(float x, float y, float seconds, int button = 0)
		{
			Vector3 from = Input.Mouse, to = FromTop(x, y);
			Input.Buttons[button] = true;
			Input.ButtonsDown[button] = true;
			int frames = Frames(seconds);
			for(int i = 1; i <= frames; i++)
			{
				Point(Vector3.Lerp(from, to, (float)i / frames));
				Frame();
			}
			Input.Buttons[button] = false;
			Input.ButtonsUp[button] = true;
			Frame();
		}

		/// <summary>Types text into the focused text field (a backspace character deletes).</summary>
		public static void Type(string text)
		{
			GUI.Typed = text;
			Frame();
		}

		public static void Scroll(float notches)
		{
			Input.Scroll = notches * 0.1f;
			Frame();
		}

		public static void Touch(int id, TouchPhase phase, float x, float y)
		{
			Vector2 p = FromTop(x, y);
			int i = Input.Touches.FindIndex(t => t.fingerId == id);
			Touch touch = i >= 0 ? Input.Touches[i] : new Touch { fingerId = id, position = p };
			touch.deltaPosition = p - touch.position;
			touch.position = p;
			touch.phase = phase;
			touch.tapCount = 1;
			if(i >= 0) Input.Touches[i] = touch;
			else Input.Touches.Add(touch);
			Frame();
		}
	}
}
