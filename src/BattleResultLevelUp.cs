/*
 * Shows the rank-up popup. PresetValue must be called before Initialize, because Initialize prints
 * and compares the previous limits.
 */
using UnityEngine;

public class BattleResultLevelUp : MonoBehaviour
{
	public UILabel		lblTextDetail;
	public UILabel		lblMaxStamina;
	public UILabel		lblPreMaxStamina;
	public UILabel		lblMaxFriend;
	public UILabel		lblPreMaxFriend;
	public GameObject	m_nullStamina;
	public GameObject	m_nullFriend;

	private	Animation		myAnim;
	private	System.Action	closeCallback;

	private	int		_preStamina;
	private	int		_preFriend;
	private	int		_subState = 0;

	private void Awake()
	{
		myAnim = GetComponent<Animation>();
	}

	public void PresetValue(int preStamina, int preFriend)
	{
		_preStamina = preStamina;
		_preFriend = preFriend;
	}

	/// <summary>
	/// Only rows whose limit grew are shown. A single row sits at y 0, and two rows sit at 27 and
	/// -18. For example, stamina 50→55 with friends unchanged puts the stamina row alone at 0. If
	/// neither limit grew, both rows are hidden and a warning is logged.
	/// </summary>
	public void Initialize(HttpBattleResultRes result, System.Action callback)
	{
		lblTextDetail.text = " ランクが[ffd000]" + result.level + "[-]になりました！" +
			"\nスタミナが全回復しました！";
		lblMaxStamina.text = result.stamina_max.ToString();
		lblPreMaxStamina.text = _preStamina.ToString();
		lblMaxFriend.text = result.max_friend_num.ToString();
		lblPreMaxFriend.text = _preFriend.ToString();

		closeCallback = callback;

		bool	isIncreaseStamina = _preStamina < result.stamina_max;
		bool	isIncreaseFriend = _preFriend < result.max_friend_num;

		m_nullStamina.SetActive(isIncreaseStamina);
		m_nullFriend.SetActive(isIncreaseFriend);
		if (isIncreaseStamina && !isIncreaseFriend)
		{
			WidgetUtil.Set.PosY(m_nullStamina, 0.0f);
		}
		else if(!isIncreaseStamina && isIncreaseFriend)
		{
			WidgetUtil.Set.PosY(m_nullFriend, 0.0f);
		}
		else if (isIncreaseStamina && isIncreaseFriend)
		{
			WidgetUtil.Set.PosY(m_nullStamina, 27.0f);
			WidgetUtil.Set.PosY(m_nullFriend, -18.0f);
		}
		else
		{
			Debug.LogWarning("stamina and friend, both are not increased");
		}

		myAnim.Play("BattleResultPop_In");
	}

	/// <summary>
	/// _subState moves past 0 before the callback runs, so the callback fires once, on the first
	/// frame with no clip playing.
	/// </summary>
	private void Update()
	{
		if (_subState == 0 && !myAnim.isPlaying)
		{
			_subState++;

			closeCallback();
		}
	}
}
