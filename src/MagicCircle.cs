/*
 * Tints every UISprite under m_BackGroud by rarity, read from the parent object's name; names not
 * listed, such as HR or GOD, keep white.
 */
using UnityEngine;

public class MagicCircle : MonoBehaviour {
	
	//レアリティで魔法陣の色を変える
	public GameObject m_BackGroud;

	void Start () {
		GameObject anker = this.transform.parent.gameObject;


		Color col = Color.white;
		switch(anker.name)
		{
		case "N":
		case "HN":
			col = EventDefine.CircleGreen;
			break;
		case "R":
			col = EventDefine.CircleBlue;
			break;
		case "SR":
		case "SSR":
			col = EventDefine.CircleRed;
			break;
		}

		UISprite[] spriteRender = m_BackGroud.GetComponentsInChildren<UISprite>();
		foreach(UISprite sprite in spriteRender)
		{
			sprite.color = col;
		}
	}


}
