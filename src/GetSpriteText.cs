/*
 * Chooses sprite names for four letter sprites from the name of the parent, which Unity gives a
 * (Clone) suffix when it is instantiated.
 */
using UnityEngine;

public class GetSpriteText : MonoBehaviour {

	//イベントガチャ結果画面の（出現の右側）4種類の文字を変える
	
	//入れと言われる文字たち
	public UISprite spriteG;
	public UISprite spriteE;
	public UISprite spriteT;
	public UISprite spriteEX;

	void Start () {
		GameObject anker = this.transform.parent.gameObject;

		string filename = "get_";
		switch(anker.name)
		{
		// Example: SR(Clone) gives get_3_1 to get_3_4, while an unlisted name such as HR(Clone)
		// leaves get_ and gives get_1 to get_4.
		case "N(Clone)":
		case "HN(Clone)":
			filename +="1_";
			break;
		case "R(Clone)":
			filename +="2_";
			break;
		case "SR(Clone)":
		case "SSR(Clone)":
			filename +="3_";
			break;
		case "GOD(Clone)":
		case "LGOD(Clone)":
			filename +="4_";
			break;
		}
		spriteG.spriteName = filename+"1";
		spriteE.spriteName = filename+"2";
		spriteT.spriteName = filename+"3";
		spriteEX.spriteName = filename+"4";
	}

}
