/*
 * Loads the options panel prefab from Resources and adds it as a child of PanelObject when the
 * scene starts.
 */
using UnityEngine;
using System.Collections;

public class Option : MonoBehaviour
{
    [SerializeField]
    private GameObject PanelObject = null;

    private IEnumerator Start()
    {
        GameObject goInfo = Resources.Load("2D/Prefab/UserMenu/OptionInfo") as GameObject;
        NGUITools.AddChild(PanelObject, goInfo);

        yield break;
    }
}
