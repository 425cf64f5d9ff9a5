/*
 * Displays a treasure icon loaded from an asset bundle. UpdateIcon starts a load for a new value
 * and hides the texture, and Update shows the texture once the load reports ready.
 */
using UnityEngine;

public class TreasureIcon : MonoBehaviour
{
    [SerializeField]
    private UITexture m_Texture;

    private ResourceData m_ResourceData;
    private bool m_IsSetTexture = false;
    private int  m_value = 0;

    void Update()
    {
        if (m_ResourceData != null && m_ResourceData.m_is_ready && !m_IsSetTexture)
        {
            Texture tex = (Texture)m_ResourceData.m_data;
            m_Texture.mainTexture = tex;
            m_Texture.MakePixelPerfect();
            // Set once per load so the texture is not reassigned every frame.
            m_IsSetTexture = true;
            if ( !m_Texture.gameObject.activeSelf )
            {
                m_Texture.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// m_value starts at 0, so a first call with 0 counts as unchanged and loads nothing.
    /// </summary>
    public void UpdateIcon(int value)
    {
        // 同じ値をもってたらリロードしない
        if ( m_value == value ) {
            return;
        }
        m_value = value;

        m_IsSetTexture = false;
        m_Texture.gameObject.SetActive(false);
        string resource_name = DataManager.item.GetTreasureIconName(m_value);
        
        if (!string.IsNullOrEmpty( resource_name ) )
        {
            m_ResourceData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle( resource_name );   
        }
    }
}
