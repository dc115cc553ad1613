// Stand-in for Unity's UnityEngine (not rebuilt): immediate-mode GUI. Nothing is drawn: every call is recorded with its text and screen rect, and buttons and text fields answer the host's mouse and typing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text ?? ""; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text ?? ""; this.image = image; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.white;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public string name = "";
		public float fixedHeight;
		public float fixedWidth;
		public int fontSize;
		public FontStyle fontStyle;
		public bool wordWrap;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public Font font;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fixedHeight = other.fixedHeight;
			fixedWidth = other.fixedWidth;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			wordWrap = other.wordWrap;
			alignment = other.alignment;
			normal = other.normal;
			hover = other.hover;
			active = other.active;
			font = other.font;
		}

		public static GUIStyle none { get { return new GUIStyle(); } }

		float CharWidth { get { return (fontSize > 0 ? fontSize : 12) * 0.6f; } }
		float LineHeight { get { return (fontSize > 0 ? fontSize : 12) + 4; } }

		/// <summary>Text size from the text itself: a fixed width per character, a line height per line, 4 pixels of padding each side.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? "").Split('\n');
			// Size is estimated from character counts here, unlike Unity, which measures the
			// font's glyphs.
			float w = lines.Max(l => l.Length) * CharWidth + 8, h = lines.Length * LineHeight + 8;
			if(content.image != null) { w += content.image.width; h = Mathf.Max(h, content.image.height); }
			return new Vector2(fixedWidth > 0 ? fixedWidth : w, fixedHeight > 0 ? fixedHeight : h);
		}
		public float CalcHeight(GUIContent content, float width)
		{
			if(fixedHeight > 0) return fixedHeight;
			int perLine = Math.Max(1, (int)((width - 8) / CharWidth));
			int lines = (content.text ?? "").Split('\n').Sum(l => wordWrap ? Math.Max(1, (l.Length + perLine - 1) / perLine) : 1);
			return lines * LineHeight + 8;
		}
		public override string ToString() { return name; }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle textField = new GUIStyle { name = "textfield" };
		public GUIStyle[] customStyles = new GUIStyle[0];
		public Font font;

		public GUIStyle GetStyle(string styleName)
		{
			foreach(GUIStyle s in new[] { box, label, button, textField }.Concat(customStyles))
				if(string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
			return GUIStyle.none;
		}
		public GUIStyle FindStyle(string styleName)
		{
			return new[] { box, label, button, textField }.Concat(customStyles).FirstOrDefault(s => string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase));
		}
	}

	public static class GUI
	{
		/// <summary>One thing drawn in a frame: its kind, its text (a texture's name for a texture) and its rect on the screen.</summary>
		public struct Drawn
		{
			public string Kind;
			public string Text;
			public Rect Rect;
			public string Style;
			public override string ToString()
			{
				return Kind + " [" + Mathf.RoundToInt(Rect.x) + "," + Mathf.RoundToInt(Rect.y) + " " + Mathf.RoundToInt(Rect.width) + "x" + Mathf.RoundToInt(Rect.height) + "] " + Text + (string.IsNullOrEmpty(Style) ? "" : " <" + Style + ">");
			}
		}

		static GUISkin skinValue;
		public static GUISkin skin { get { return skinValue ?? (skinValue = new GUISkin { name = "GameSkin" }); } set { skinValue = value; } }
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static bool enabled = true;
		public static int depth;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static List<Drawn> Record = new List<Drawn>();
		internal static string Typed = "";
		static Stack<Vector2> offsets = new Stack<Vector2>();
		static bool clickUsed;
		static int fieldIndex, focusedField = -1;

		internal static void BeginFrame()
		{
			Record.Clear();
			offsets.Clear();
			clickUsed = false;
			fieldIndex = 0;
			color = Color.white;
		}
		internal static void Reset()
		{
			BeginFrame();
			skinValue = null;
			focusedField = -1;
			Typed = "";
		}

		static Vector2 Offset { get { return offsets.Count > 0 ? offsets.Peek() : Vector2.zero; } }

		static Rect ToScreen(Rect r)
		{
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(r.x + Offset.x, r.y + Offset.y, 0));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(r.xMax + Offset.x, r.yMax + Offset.y, 0));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		static Vector2 Pointer { get { return new Vector2(Input.Mouse.x, Screen.height - Input.Mouse.y); } }

		static Rect Draw(string kind, Rect r, string text, GUIStyle style = null)
		{
			Rect s = ToScreen(r);
			Record.Add(new Drawn { Kind = kind, Text = text ?? "", Rect = s, Style = style == null || style == skin.button || style == skin.box || style == skin.label ? null : style.name });
			return s;
		}

		static string Text(GUIContent c) { return c.text != "" || c.image == null ? c.text : c.image.name; }

		public static void Label(Rect r, string text) { Draw("Label", r, text); }
		public static void Label(Rect r, string text, GUIStyle style) { Draw("Label", r, text, style); }
		public static void Label(Rect r, GUIContent content) { Draw("Label", r, Text(content)); }
		public static void Label(Rect r, GUIContent content, GUIStyle style) { Draw("Label", r, Text(content), style); }
		public static void Label(Rect r, Texture image) { Draw("Label", r, image != null ? image.name : ""); }

		public static void Box(Rect r, string text) { Draw("Box", r, text); }
		public static void Box(Rect r, string text, GUIStyle style) { Draw("Box", r, text, style); }
		public static void Box(Rect r, GUIContent content) { Draw("Box", r, Text(content)); }
		public static void Box(Rect r, GUIContent content, GUIStyle style) { Draw("Box", r, Text(content), style); }
		public static void Box(Rect r, Texture image) { Draw("Box", r, image != null ? image.name : ""); }

		public static bool Button(Rect r, string text) { return Button(r, new GUIContent(text), skin.button); }
		public static bool Button(Rect r, string text, GUIStyle style) { return Button(r, new GUIContent(text), style); }
		public static bool Button(Rect r, Texture image) { return Button(r, new GUIContent(image), skin.button); }
		public static bool Button(Rect r, Texture image, GUIStyle style) { return Button(r, new GUIContent(image), style); }
		public static bool Button(Rect r, GUIContent content) { return Button(r, content, skin.button); }
		public static bool Button(Rect r, GUIContent content, GUIStyle style)
		{
			Rect s = Draw("Button", r, Text(content), style);
			// True when the left button is released over the rect, wherever it was pressed, and
			// only for the first such button in a frame; Unity also needs the press to have
			// started on the same button.
			if(!enabled || clickUsed || !Input.ButtonsUp[0] || !s.Contains(Pointer)) return false;
			clickUsed = true;
			return true;
		}

		public static string TextField(Rect r, string text) { return TextField(r, text, skin.textField); }
		/// <summary>
		/// maxLength is ignored here, unlike Unity, which cuts the text to that length.
		/// </summary>
		public static string TextField(Rect r, string text, int maxLength) { return TextField(r, text, skin.textField); }
		public static string TextField(Rect r, string text, GUIStyle style)
		{
			int index = fieldIndex++;
			Rect s = ToScreen(r);
			if(Input.ButtonsDown[0]) focusedField = s.Contains(Pointer) ? index : (focusedField == index ? -1 : focusedField);
			text = text ?? "";
			if(focusedField == index && Typed != "")
			{
				foreach(char c in Typed)
					if(c == '\b') { if(text.Length > 0) text = text.Substring(0, text.Length - 1); }
					else text += c;
			}
			Record.Add(new Drawn { Kind = "TextField", Text = text, Rect = s });
			return text;
		}

		public static void DrawTexture(Rect r, Texture image) { Draw("Texture", r, image != null ? image.name : ""); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode) { DrawTexture(r, image); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) { DrawTexture(r, image); }
		public static void DrawTextureWithTexCoords(Rect r, Texture image, Rect texCoords) { DrawTexture(r, image); }

		/// <summary>
		/// Groups only shift the rects recorded inside them; nothing is clipped to the group,
		/// unlike Unity.
		/// </summary>
		public static void BeginGroup(Rect r) { offsets.Push(Offset + r.position); }
		public static void BeginGroup(Rect r, GUIStyle style) { BeginGroup(r); }
		public static void EndGroup() { offsets.Pop(); }

		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view)
		{
			// Only the wheel over the view scrolls, and only vertically, with no scrollbars or
			// clipping, unlike Unity; one notch from Host gives Input.Scroll 0.1, so 20 pixels.
			if(Input.Scroll != 0 && ToScreen(position).Contains(Pointer))
				scroll.y = Mathf.Clamp(scroll.y - Input.Scroll * 200, 0, Mathf.Max(0, view.height - position.height));
			offsets.Push(Offset + position.position - scroll);
			return scroll;
		}
		public static Vector2 BeginScrollView(Rect position, Vector2 scroll, Rect view, bool alwaysHorizontal, bool alwaysVertical)
		{
			return BeginScrollView(position, scroll, view);
		}
		public static void EndScrollView() { offsets.Pop(); }
	}
}
