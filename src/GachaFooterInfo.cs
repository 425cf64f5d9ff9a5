/*
 * Copies the user's crystal, gacha point and item 4 counts into three labels, rewriting them every
 * frame once user data exists.
 */
using UnityEngine;

public class GachaFooterInfo : MonoBehaviour {

    [SerializeField]
    private UILabel m_CrystalText;
    [SerializeField]
    private UILabel m_GachaPointText;
    [SerializeField]
    private UILabel m_MemoryStoneText;

	// Use this for initialization
	void Start () {
		
	}

    // Update is called once per frame
    void Update () {
        UpdateInfo();
    }

    void UpdateInfo()
    {
        // Until DataManager.user is set, the labels keep whatever text they already had.
        if (DataManager.user != null)
        {
            m_CrystalText.text = DataManager.user.crystal.ToString();
            m_GachaPointText.text = DataManager.user.gacha_point.ToString();
            m_MemoryStoneText.text = "" + DataManager.user.GetItemNum(4);
        }
    }

}
