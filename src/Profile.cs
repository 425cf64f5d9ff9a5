/*
 * Loads the profile panel prefab under PanelObject at start and hands this Profile to the new
 * ProfileInfo through InitMyData.
 */
using UnityEngine;
using System.Collections;

public class Profile : MonoBehaviour
{
    public GameObject PanelObject = null;
	public GameObject PanelPopUp = null;
    private IEnumerator Start()
    {
        // 画面描画
        GameObject goInfo = Resources.Load("2D/Prefab/UserMenu/ProfileInfo") as GameObject;
        GameObject go = NGUITools.AddChild(PanelObject, goInfo);
        ProfileInfo pe = go.GetComponent<ProfileInfo>();
        pe.InitMyData(this);

        yield break;
    }
}
