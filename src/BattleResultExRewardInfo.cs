/*
 * Runs the Ex reward reveal shown on the battle result screen. Init redirects the shared
 * touch-screen button to OnClickScreen, chooses lithograph sprites and reward labels from the
 * effect type, then sets the state to Start. Update then drives two phases in order, both using
 * the one m_iSubState counter: the chance sequence (mask fade, chance animation, tap, follow-up
 * animation), then the reward sequence (result animation with looping sound, tap, button restore,
 * ranking start). m_iSubState is reset to 0 when the first phase hands over to the second. A tap
 * only sets m_bOnClickScreen, and the phase methods consume it.
 */
using UnityEngine;

public class BattleResultExRewardInfo : MonoBehaviour
{
	[Header("開始演出")]
	public GameObject Mask;
	public GameObject GetChance;
	public UISprite FirstLithograph;
	[Header("外れ演出")]
	public GameObject GetResultNormal;
	public GameObject NormalReward;
	public UILabel m_NormalGetItemLb;
	public UISprite NormalFixLithograph;
	[Header("石版変更演出")]
	public GameObject GetResultChange;
	public GameObject ChangeReward;
	public GameObject m_objChangeHero;
	public UILabel m_ChangeHeroLb;
	public GameObject m_objChangeTreasureHero;
	public UILabel m_ChangeTreasureHeroLb;
	public UILabel m_ChangeExValueLabel;
	public UISprite ChangeBeforeLithograph;
	public UISprite ChangeFixLithograph;
	[Header("金確定演出")]
	public GameObject GetResultNoChange;
	public GameObject NoChangeReward;
	public UILabel m_NoChangeExValueLabel;
	public UILabel m_NoChangeTreasureHeroLb;
	public UISprite NoChangeFixLithograph;

	public enum eExEffectType
	{
		None = 0,
		BronzeNormal,
		SilverNormal,
		GoldNoChange,
		BronzeToSilver,
		BronzeToGold,
		SilverToGold,
	}
	private enum eState
	{
		Start = 0,
		RewardEffect,
		None,
	};

	eState m_state = eState.None;

	GameObject m_objGetResult;
	GameObject m_objReward;
	ExRewardInfo m_ex_reward_info;
	eExEffectType m_exEffectType;

	private PlayerMstUnit _m_exResultmstUnit;
	private PlayerMstUnit m_exResultmstUnit
	{
		get
		{
			if (_m_exResultmstUnit == null)
			{
				_m_exResultmstUnit = DataManager.unit.GetPlayerUnit(m_ex_reward_info.item.value);
			}
			return _m_exResultmstUnit;
		}
	}

	/// <summary>
	/// Instantiates the prefab under parent and copies the parent's layer onto it, so the popup
	/// renders with the parent's UI layer.
	/// </summary>
	public static BattleResultExRewardInfo Create(GameObject parent)
	{
		GameObject prefab = Resources.Load("2D/BattleResult/Prefab/BattleResultExRewardInfo") as GameObject;
		prefab = NGUITools.AddChild(parent, prefab);
		WidgetUtil.Set.Layer(prefab.transform, parent.layer);

		BattleResultExRewardInfo comp = prefab.GetComponent<BattleResultExRewardInfo>();

		return comp;
	}

	GameObject m_objTouchScreen;
	bool m_bOnClickScreen;
	GameObject m_tmpTouchScreenTarget;
	string m_tmpTouchScreenFunctionName;

	/// <summary>
	/// The button's original target and function name are saved here and put back in
	/// UpdateRewardEffect step 2, so taps return to their first receiver. setExEffectNew must run
	/// before setItemInfo, because setItemInfo switches on the m_exEffectType it sets. Setting the
	/// state last keeps Update idle until the setup is done.
	/// </summary>
	public void Init(GameObject obj, ExRewardInfo info)
	{
		m_objTouchScreen = obj;
		UIButtonMessage btnMsg = m_objTouchScreen.GetComponent<UIButtonMessage>();
		m_tmpTouchScreenTarget = btnMsg.target;
		m_tmpTouchScreenFunctionName = btnMsg.functionName;
		btnMsg.target = gameObject;
		btnMsg.functionName = "OnClickScreen";

		m_ex_reward_info = info;

		setExEffectNew(m_ex_reward_info);
		setItemInfo(m_ex_reward_info);

		m_state = eState.Start;
	}

	void Update()
	{
		switch (m_state)
		{
		case eState.Start:
			UpdateTreasureGetChance();
			break;
		case eState.RewardEffect:
			UpdateRewardEffect();
			break;
		case eState.None:
			break;
		}
	}

	/// <summary>
	/// Casts the server value straight to the enum. For example, BronzeToGold shows bronze on the
	/// opening and pre-change plates and gold on the final one. None or any unlisted value changes
	/// no sprite.
	/// </summary>
	void setExEffectNew(ExRewardInfo info)
	{
		m_exEffectType = (eExEffectType)info.ex_info.ex_effect_type;

		switch (m_exEffectType)
		{
		case eExEffectType.BronzeNormal:
			FirstLithograph.spriteName = "bronze";
			NormalFixLithograph.spriteName = "bronze";
			break;
		case eExEffectType.SilverNormal:
			FirstLithograph.spriteName = "silver";
			NormalFixLithograph.spriteName = "silver";
			break;
		case eExEffectType.GoldNoChange:
			FirstLithograph.spriteName = "gold";
			NoChangeFixLithograph.spriteName = "gold";
			break;
		case eExEffectType.BronzeToSilver:
			FirstLithograph.spriteName = "bronze";
			ChangeBeforeLithograph.spriteName = "bronze";
			ChangeFixLithograph.spriteName = "silver";
			break;
		case eExEffectType.SilverToGold:
			FirstLithograph.spriteName = "silver";
			ChangeBeforeLithograph.spriteName = "silver";
			ChangeFixLithograph.spriteName = "gold";
			break;
		case eExEffectType.BronzeToGold:
			FirstLithograph.spriteName = "bronze";
			ChangeBeforeLithograph.spriteName = "bronze";
			ChangeFixLithograph.spriteName = "gold";
			break;
		}
	}

	/// <summary>
	/// Normal and BronzeToSilver pass a label for UpdateIcon to fill. The gold outcomes instead
	/// write the unit name looked up by item.value, plus an Ex text in which [ffc000]…[-] colours
	/// the numbers. With ex_hp 3 and ex_attack 2 that text is "HP＋[ffc000]3Ex[-]
	/// ATK＋[ffc000]2Ex[-]".
	/// </summary>
	void setItemInfo(ExRewardInfo info)
	{
		ItemInfo ip = info.item;
		// アイコン生成.
		ItemIconController m_icon = null;
		ExInfo m_exInfo = info.ex_info;

		switch (m_exEffectType)
		{
		case eExEffectType.BronzeNormal:
		case eExEffectType.SilverNormal:
			m_icon = NormalReward.GetComponent<ItemIconController>();
			m_icon.UpdateIcon(ip, m_NormalGetItemLb, true);
			break;
		case eExEffectType.GoldNoChange:
			m_icon = NoChangeReward.GetComponent<ItemIconController>();
			m_icon.UpdateIcon(ip, null, true);
			m_NoChangeTreasureHeroLb.text = DataManager.unit.GetUnit(eUnitType.Player, info.item.value).name;
			m_NoChangeExValueLabel.text = "HP＋[ffc000]" + m_exInfo.ex_hp + "Ex[-]  ATK＋[ffc000]" + m_exInfo.ex_attack + "Ex[-]";
			break;
		case eExEffectType.BronzeToSilver:
			m_icon = ChangeReward.GetComponent<ItemIconController>();
			m_icon.UpdateIcon(ip, m_ChangeHeroLb, true);
			m_objChangeHero.SetActive(true);
			break;
		case eExEffectType.BronzeToGold:
		case eExEffectType.SilverToGold:
			m_icon = ChangeReward.GetComponent<ItemIconController>();
			m_icon.UpdateIcon(ip, null, true);
			m_ChangeTreasureHeroLb.text = DataManager.unit.GetUnit(eUnitType.Player, info.item.value).name;
			m_ChangeExValueLabel.text = "HP＋[ffc000]" + m_exInfo.ex_hp + "Ex[-]  ATK＋[ffc000]" + m_exInfo.ex_attack + "Ex[-]";
			m_objChangeTreasureHero.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Picks the result and reward objects for the effect group and shows the result object.
	/// UpdateRewardEffect then reads that object's Animation.
	/// </summary>
	public void PlayExEffect()
	{
		// リザルトオブジェクトを表示
		switch (m_exEffectType)
		{
		case eExEffectType.BronzeNormal:
		case eExEffectType.SilverNormal:
			m_objGetResult = GetResultNormal;
			m_objReward = NormalReward;
			break;
		case eExEffectType.BronzeToSilver:
		case eExEffectType.BronzeToGold:
		case eExEffectType.SilverToGold:
			m_objGetResult = GetResultChange;
			m_objReward = ChangeReward;
			break;
		case eExEffectType.GoldNoChange:
			m_objGetResult = GetResultNoChange;
			m_objReward = NoChangeReward;
			break;
		}
		m_objGetResult.SetActive(true);
	}

	public void PlayGetChanceAnim()
	{
		GetChance.SetActive(true);

		Animation m_anim = GetChance.GetComponent<Animation>();
		m_anim.Play("Treasure_get_chance");
	}

	public bool isPlayGetChanceAnim()
	{
		Animation m_anim = GetChance.GetComponent<Animation>();
		return m_anim.IsPlaying("Treasure_get_chance");
	}

	public void PlayGetChanceAfterAnim()
	{
		GetChance.SetActive(true);

		Animation m_anim = GetChance.GetComponent<Animation>();
		m_anim.Play("Treasure_get_chance_after");
	}

	public bool isPlayGetChanceAfterAnim()
	{
		Animation m_anim = GetChance.GetComponent<Animation>();
		return m_anim.IsPlaying("Treasure_get_chance_after");
	}

	int m_iSubState = 0;

	/// <summary>
	/// Step 0 runs once and moves to 1. Step 1 waits passively until the tween's onFinished starts
	/// the chance animation and moves on to 2. Steps 2 to 4 wait for the animation, a tap and the
	/// follow-up animation.
	/// </summary>
	void UpdateTreasureGetChance()
	{
		switch (m_iSubState)
		{
		case 0:
			//ロゴ表示
			TweenAlpha m_tween = Mask.GetComponent<TweenAlpha>();
			// This callback does the 1→2 step, so the sequence stalls at step 1 if the tween never
			// finishes.
			m_tween.onFinished = delegate(UITweener ret)
                {
                    PlayGetChanceAnim();
                    m_iSubState++;
                };
			m_tween.Play(true);
			m_iSubState++;
			break;

		case 1:
			//キラ演出まで待つ
			break;
		case 2:
			//演出終了まで待つ
			if (!isPlayGetChanceAnim())
			{
				// Taps are accepted only once the chance animation has ended. OnClickScreen hides
				// this object again.
				m_objTouchScreen.SetActive(true);
				m_iSubState++;
			}
			break;
		case 3:
			//画面タッチ待ち
			if (m_bOnClickScreen)
			{
				PlayGetChanceAfterAnim();
				// The flag is cleared so the same tap isn't seen again by the reward phase's own
				// wait-for-tap step.
				m_bOnClickScreen = false;
				m_iSubState++;
			}
			break;
		case 4:
			if (!isPlayGetChanceAfterAnim())
			{
				GetChance.SetActive(false);
				// The next phase starts from step 0 on the next frame.
				m_state = eState.RewardEffect;
				m_iSubState = 0;
			}
			break;
		}
	}

	void UpdateRewardEffect()
	{
		switch (m_iSubState)
		{
		case 0:
			//演出開始
			PlayExEffect();
			// The animation and the looping sound are kept in fields because step 1 polls and
			// stops them on later frames.
			m_anim = m_objGetResult.GetComponent<Animation>();
			m_soundSe = Singleton<SoundManager>.GetInstance().PlaySELoop(eSound.CHALLENGE_HOUSYU);

			m_iSubState++;
			break;
		case 1:
			//演出終了待ち
			if (!m_anim.isPlaying)
			{
				m_objTouchScreen.SetActive(true);

				// Stopping the loop when the animation ends keeps the sound from running during
				// the wait for a tap.
				if (m_soundSe != null)
				{
					m_soundSe.StopAndDestroy();
				}

				m_iSubState++;
			}
			break;
		case 2:
			//画面入力待ち
			if (m_bOnClickScreen)
			{
				// The saved handler is restored only after this last tap, so later taps go back to
				// the original receiver.
				UIButtonMessage btnMsg = m_objTouchScreen.GetComponent<UIButtonMessage>();
				btnMsg.target = m_tmpTouchScreenTarget;
				btnMsg.functionName = m_tmpTouchScreenFunctionName;
				m_iSubState++;
			}
			break;
		case 3:
			BattleResult result = FindObjectOfType<BattleResult>();
			// Step 3 runs once, and step 4 is an idle end state, so the ranking is started a
			// single time.
			result.InitSummonersRanking();
			m_iSubState++;
			break;
		case 4:
			break;
		}
	}

	/// <summary>
	/// UIButtonMessage calls this by name. Hiding the touch object blocks further taps until a
	/// phase shows it again.
	/// </summary>
	void OnClickScreen()
	{
		m_bOnClickScreen = true;
		m_objTouchScreen.SetActive(false);
	}

	private SoundSE m_soundSe;
	private Animation m_anim;
}
