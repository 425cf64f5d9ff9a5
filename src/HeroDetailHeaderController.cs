/*
 * Init sets the labels and keeps the back callback, which runs when the back button is pressed.
 */
using UnityEngine;

/// <summary>
/// ヒーロー詳細のヘッダ: 名前, 種族 (無ければ隠す), 戻るボタン.
/// </summary>
public class HeroDetailHeaderController : MonoBehaviour
{
	public UILabel m_labelName;
	public UILabel m_labelTribe;

	private System.Action m_OnBack;

	public void Init( string name, string tribe, System.Action onBack )
	{
		m_labelName.text = name;
		// Only a null tribe hides the label; an empty string still shows it.
		m_labelTribe.gameObject.SetActive( tribe != null );
		m_labelTribe.text = tribe;
		m_OnBack = onBack;
	}

	// 戻るボタン
	void OnClickBack()
	{
		if( m_OnBack != null ) {
			m_OnBack();
		}
	}
}
