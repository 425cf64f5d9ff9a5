// Stand-in for the Unity engine: the immediate-mode GUI; OnGUI is never called here, so these only hand back what they are given.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text { get; set; }

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
		public Texture2D background { get; set; }
	}

	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; } = new GUIStyleState();
		public GUIStyleState hover { get; } = new GUIStyleState();
		public GUIStyleState onHover { get; } = new GUIStyleState();
		public RectOffset padding { get; } = new RectOffset();

		public float CalcHeight(GUIContent content, float width)
		{
			// Content and width are ignored here, and the height is the font size or 20 when
			// unset; Unity measures the text wrapped to that width.
			return fontSize > 0 ? fontSize : 20f;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Color color { get; set; } = Color.white;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		/// <summary>
		/// Never reports a click in this stub, whereas Unity's GUI.Button returns true when the
		/// button is clicked.
		/// </summary>
		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			return clientRect;
		}

		public static void DrawTexture(Rect position, Texture image)
		{
		}

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static int SelectionGrid(Rect position, int selected, GUIContent[] contents, int xCount, GUIStyle style)
		{
			return selected;
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
		}

		// the device's clipboard (an internal property of the engine's, found by reflection)
		internal static string systemCopyBuffer { get; set; } = "";
	}

	// Game Center is not here: signing in fails
	public static class Social
	{
		public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

		sealed class LocalUser : SocialPlatforms.ILocalUser
		{
			public string userName { get { return ""; } }
			public string id { get { return ""; } }
			public bool underage { get { return false; } }
			public bool authenticated { get { return false; } }

			public void Authenticate(System.Action<bool> callback)
			{
				callback(false);
			}
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string userName { get; }
		string id { get; }
		bool underage { get; }
		bool authenticated { get; }
		void Authenticate(System.Action<bool> callback);
	}
}
