/*
 * Shows the unit in a selected slot: image, name, HP, skill and, when the slot has a live unit
 * controller, attack, buff and debuff percentages and status icons. SetUnit fills everything once;
 * Update refreshes only the HP text and fades the damage tint started by SetDamage.
 */
using UnityEngine;

public class PanelUnitInfo : MonoBehaviour
{
	public GameObject objUnitInfoBase;
	public UITexture texUnitTexture;
	public UILabel lblLife;
	public UILabel lblAttack;
	public UILabel lblAtkRate;
	public UILabel lblRangeRate;
	public UILabel lblSpdRate;
	public UILabel lblDefRate;
	public UILabel lblDefKeigen;
	public UILabel lblSkillName;
	public UILabel lblSkillDetail;

	public UILabel lblUnitName;
	public GameObject objStatStun;
	public GameObject objStatSilent;
	public GameObject objStatPoison;
	public GameObject objStatBlind;

	private PanelSlotInfo targetSlot = null;
	private float damageTime = 0f;
	private float damageTimeMax = 0f;
	private Color damageColor = Color.black;

	// Use this for initialization
	void Awake ()
	{

	}
	void Start ()
	{

	}

	// Update is called once per frame
	void Update () {
		if (targetSlot != null)
		{
			lblLife.text = targetSlot.GetUnitHp().ToString() + "/" + targetSlot.GetUnitHpMax().ToString();
			
			// damageTime falls from 1 to 0 over a second, blending the tint back into the 0.5 grey
			// base, e.g. with 0.25 left, a is 0.25, giving 75% grey and 25% tint; both colours
			// have alpha 1.
			if (damageTime > 0f)
			{
				damageTime -= Time.deltaTime;
				float a = Mathf.Max(0f, damageTime / damageTimeMax);
				texUnitTexture.material.color = new Color(0.5f, 0.5f, 0.5f) * (1f - a) + damageColor * a;
			}
		}
	}

	public void SetUnit(PanelSlotInfo slot)
	{
		this.targetSlot = slot;

		// A null slot only hides the panel and stops Update's HP refresh.
		objUnitInfoBase.SetActive(slot != null);
		damageTime = damageTimeMax = 0f;
		if (slot != null)
		{
			UnitDataInfo targetUnitData = targetSlot.GetUnitDataInfo();
			PlayerMstUnit targetUnitMst = DataManager.unit.GetPlayerUnit(targetUnitData.unit_player_mst_id);
			ActiveSkillInfo targetSkillInfo = DataManager.skill.GetActiveSkillBySetID(targetUnitMst.unit_info.activeskill_set_id
			                                                                          , targetUnitData.skill_level);

			ResourceData resData = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(targetUnitMst.GetImageDeckName(), null, eResourceTag.None);
			texUnitTexture.mainTexture = resData.m_data as Texture;
			texUnitTexture.material.color = new Color(0.5f, 0.5f, 0.5f);
			
			lblLife.text = targetSlot.GetUnitHp().ToString() + "/" + targetSlot.GetUnitHpMax().ToString();
			lblUnitName.text = targetUnitMst.unit_info.name;

			UnitController unit = slot.GetUnitController();
			if (unit != null)
			{
				lblAttack.text = MathUtil.RoundToIntDigit3(unit.parameter.GetAttack()).ToString();
				
				float atkRate = unit.parameter.GetAttackRate();
				float rangeRate = unit.parameter.GetAddRange();
				// Inverts attack speed, e.g. 0.8 gives 1.25, shown as "+25%".
				float spdRate = 1f/unit.parameter.GetAttackSpeed();
				float defRate = unit.parameter.GetDefense();
				
				const string HEADER_PLUS = "[ffff00]";
				const string HEADER_MINUS = "[00a0ff]";
				
				// Neutral values show nothing. Attack 1.25 gives yellow "+25%", 0.9 blue "-10%";
				// range is a plain offset rounded by the "+#;-#" format, e.g. 1.6 shows "+2".
				lblAtkRate.text = !MathUtil.FloatEquals(atkRate, 1f) ?
					((atkRate > 1f) ? HEADER_PLUS : HEADER_MINUS) + (Mathf.RoundToInt(atkRate * 100f) - 100).ToString("+#;-#") + "%" : string.Empty;
				lblRangeRate.text = !MathUtil.FloatEquals(rangeRate, 0f) ?
					((rangeRate > 0f) ? HEADER_PLUS : HEADER_MINUS) + (rangeRate).ToString("+#;-#") : string.Empty;
				lblSpdRate.text = !MathUtil.FloatEquals(spdRate, 1f) ? 
					((spdRate > 1f) ? HEADER_PLUS : HEADER_MINUS) + (Mathf.RoundToInt(spdRate * 100f) - 100).ToString("+#;-#") + "%" : string.Empty;
				// Defense is a damage multiplier, so below 1 is a buff: 0.8 shows yellow "20%"
				// with the reduce label, 1.2 blue "20%" with the increase label.
				float defRateValume = Mathf.Abs(Mathf.RoundToInt(defRate * 100f) - 100);
				lblDefRate.text = !MathUtil.FloatEquals(defRate, 1f) ?
					((defRate < 1f) ? HEADER_PLUS : HEADER_MINUS) + defRateValume.ToString() + "%" : string.Empty;
				lblDefKeigen.text = !MathUtil.FloatEquals(defRate, 1f) ? (defRate < 1f) ? "軽減" : "増大" : string.Empty;

                objStatStun.SetActive(unit.parameter.IsStatus(eAttackStatusFlag.Stun));
				objStatSilent.SetActive(unit.parameter.IsStatus(eAttackStatusFlag.Silent));
				objStatPoison.SetActive(unit.parameter.IsStatus(eAttackStatusFlag.Poison));
				objStatBlind.SetActive(unit.parameter.IsStatus(eAttackStatusFlag.Blind));


			} else {
				// Without a controller only base attack is known, so buff texts and status icons
				// are cleared.
				lblAttack.text = targetUnitData.plused_attack.ToString();
				objStatStun.SetActive(false);
				objStatSilent.SetActive(false);
				objStatPoison.SetActive(false);
				objStatBlind.SetActive(false);

                lblAtkRate.text = string.Empty;
				lblRangeRate.text = string.Empty;
				lblSpdRate.text = string.Empty;
				lblDefRate.text = string.Empty;
				lblDefKeigen.text = string.Empty;
			}

			lblSkillName.text = targetSkillInfo.name;
			lblSkillDetail.text = targetSkillInfo.note;

		}
		else if(this.targetSlot != null)
		{
			targetSlot.SetApeal();
		}
	}

	/// <summary>
	/// Starts a one-second tint at half the given colour with full alpha, restarting any tint in
	/// progress.
	/// </summary>
	public void SetDamage (Color col)
	{
		this.damageTime = 1f;
		this.damageTimeMax = 1f;
		this.damageColor = col * 0.5f;
		damageColor.a = 1f;
	}
	
	private void TweenEventReceiver (UITweener sender)
	{
	}

	public PanelSlotInfo GetSelectSlot()
	{
		return targetSlot;
	}
}
