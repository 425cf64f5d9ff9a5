// Stand-in for NGUI: UILabel, a text widget; keeps its text, font and effect color and reports a simple size.
using UnityEngine;

public class UILabel : UIWidget
{
	[HideInInspector][SerializeField] UIFont mFont;
	[HideInInspector][SerializeField] string mText = "";
	[HideInInspector][SerializeField] Color mEffectColor = Color.black;
	[HideInInspector][SerializeField] bool mPassword = false;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	/// <summary>
	/// Whether the text stands for a password (it would be drawn as asterisks).
	/// </summary>
	public bool password
	{
		get { return mPassword; }
		set { mPassword = value; }
	}

	/// <summary>
	/// Size of the text in units of the font size (the transform's scale): each character is one unit
	/// wide, each line one unit high.
	/// </summary>
	public override Vector2 relativeSize
	{
		get
		{
			if (mText.Length == 0) return Vector2.one;
			string[] lines = mText.Split('\n');
			int width = 0;
			foreach (string line in lines)
			{
				if (line.Length > width) width = line.Length;
			}
			return new Vector2(width, lines.Length);
		}
	}
}
