/*
 * Builds the chat host on Awake by instantiating the LobiChatCamera prefab under this singleton
 * and exposing its LobiChat component through the property.
 */
using UnityEngine;

/// <summary>
/// Lobi チャットを管理するシングルトンクラス
/// </summary>
public class LobiChatManager : Singleton<LobiChatManager>
{
	private void Awake(){
		Init();
	}
	private void Init(){
		GameObject cameraObject = Instantiate(Resources.Load("Lobi/LobiChatCamera")) as GameObject;
		cameraObject.transform.parent = gameObject.transform;
        LobiChat = cameraObject.GetComponent<LobiChat>();
	}
    public LobiChat LobiChat { get; set; }
}
