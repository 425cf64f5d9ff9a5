/*
 * Loads the background texture chosen by the serialized type from an asset bundle and assigns that
 * one texture to every listed UITexture.
 */
using UnityEngine;

public class EventBackGround : MonoBehaviour
{
    [SerializeField] UITexture[] m_bg;
    [SerializeField] eBgType type;

    public void SetEventBackGround()
    {
        ResourceData bg = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(CommonUtil.GetBgTextureName(type), null, eResourceTag.None, true);
        foreach (var t in m_bg)
        {
            t.mainTexture = bg.m_data as Texture;
        }
    }
}
