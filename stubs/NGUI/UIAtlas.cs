// Stand-in for NGUI: UIAtlas, a data holder listing the sprites (name and pixel rectangle) of one atlas texture.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name;
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	public List<Sprite> spriteList = new List<Sprite>();

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0, imax = spriteList.Count; i < imax; ++i)
		{
			Sprite s = spriteList[i];
			if (s.name == name) return s;
		}
		return null;
	}
}
