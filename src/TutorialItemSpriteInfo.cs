/*
 * Instantiates the tablet prefab from its fixed path and returns its TutorialItemSpriteInfo;
 * GetComponent gives null if the prefab lacks it.
 */
using UnityEngine;

/// <summary>
/// 宝クエストのミニチュートリアルで出す石板 (挑戦アイテム) の絵. 開閉は TweenScale.
/// </summary>
public class TutorialItemSpriteInfo : MonoBehaviour
{
	public UISprite ChallengeAtlasSprite;

	public static TutorialItemSpriteInfo Create()
	{
		GameObject obj = WidgetUtil.Res.Instantiate( "2D/Prefab/Tutorial/TutorialItemSprite" );
		return obj.GetComponent<TutorialItemSpriteInfo>();
	}
}
