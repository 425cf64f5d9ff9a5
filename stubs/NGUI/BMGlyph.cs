// Stand-in for NGUI: BMGlyph, one character of a bitmap font.
[System.Serializable]
public class BMGlyph
{
	public int index;
}
