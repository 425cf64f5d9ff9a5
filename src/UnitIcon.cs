/*
 * Toggles the leader, party, level and selection markers of a small unit icon. Awake applies fixed
 * values, so only the level marker is shown.
 */
using UnityEngine;

//Unitを縮小表示したもの。
public class UnitIcon : MonoBehaviour
{
	public GameObject m_Icon;				//キャラアイコン
	public GameObject m_Leader;				//リーダー
	public GameObject m_Party;				//現パーティ
	public GameObject m_Level;				//レベル
	public GameObject m_SelectNumber;		//選択１番オブジェクト
	public GameObject m_SelectNumberText;	//選択１番のテキスト

	void Start()
	{
	
	}

	void Awake()
	{
		setState("test", false , false, 1, 0);
	}

	void Update()
	{
	
	}

	private void setState(string iconName, bool isLeader, bool isParty, int level, int selectNumber)
	{
		m_Leader.SetActive(isLeader);
		m_Party.SetActive(isParty);

		// A positive level shows the level marker, and zero or a negative value hides it.
		if(level > 0)
		{
			m_Level.SetActive(true);
		}
		else
		{
			m_Level.SetActive(false);
		}

		if(selectNumber > 0)
		{
			m_SelectNumber.SetActive(true);
		}
		else
		{
			m_SelectNumber.SetActive(false);
		}

	}

}
