// Stand-in for NGUI: BMFont, the glyph table of a bitmap font.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BMFont
{
	[HideInInspector][SerializeField] List<BMGlyph> mSaved = new List<BMGlyph>();

	Dictionary<int, BMGlyph> mDict;

	/// <summary>
	/// The glyph of a character; with createIfMissing an empty one is added for it.
	/// </summary>
	public BMGlyph GetGlyph(int index, bool createIfMissing)
	{
		if (mDict == null || mDict.Count != mSaved.Count)
		{
			mDict = new Dictionary<int, BMGlyph>();
			foreach (BMGlyph g in mSaved) mDict[g.index] = g;
		}

		BMGlyph glyph;
		if (!mDict.TryGetValue(index, out glyph) && createIfMissing)
		{
			glyph = new BMGlyph();
			glyph.index = index;
			mSaved.Add(glyph);
			mDict.Add(index, glyph);
		}
		return glyph;
	}

	public BMGlyph GetGlyph(int index)
	{
		return GetGlyph(index, false);
	}
}
