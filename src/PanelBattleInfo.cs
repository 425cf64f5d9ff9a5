/*
 * Drives the battle HUD: wave label, three treasure counters and a row of mana icons. Initialize
 * must run before mana updates. It adds one icon per transManaNull point and caches the last
 * animation played on each. UpdateManaInfo compares the player's mana with the set and skill costs
 * from SetManaCost to pick each icon's animation, playing only those that changed.
 */
using UnityEngine;

public class PanelBattleInfo : MonoBehaviour {
    public UILabel lblBattleSection;
    public GameObject[] objTreasure;
    public UITweener[] tweenTreasure;
    public UILabel[] lblTreasureNum;

	public Transform[] transManaNull;
	private Animation[]	animManaList;
	private string[]	strManaList;
	private int manaCostSet;
	private int manaCostSkill;

    Transform[] transTreasure;

	void Awake() {
        // Needs exactly three treasure objects, in Bronze, Silver, Gold order.
        transTreasure = new Transform[3];
        for ( int i=0; i<3; ++i ){
            transTreasure[i] = objTreasure[i].transform;
            objTreasure[i].SetActive(false);
        }
	}

	public void Initialize() {
		animManaList	= new Animation[transManaNull.Length];
		strManaList	= new string[transManaNull.Length];
		GameObject	prefab	= Resources.Load("2D/Battle/Prefab/BattleManaInfo") as GameObject;
		for (int i = 0; i < transManaNull.Length; i++) {
			animManaList[i]	= NGUITools.AddChild(transManaNull[i].gameObject, prefab).GetComponent<Animation>();
			strManaList[i]	= string.Empty;
		}
		UpdateManaInfo(0);
        SetBattleSection(1, DataManager.eneset.section_list.Length);

	}

	void Update() {

	}

    public Vector3 GetTreasurePosition( eTreasureBoxType boxType ){
        switch (boxType)
        {
            case eTreasureBoxType.Bronze: return transTreasure[0].position;
            case eTreasureBoxType.Silver: return transTreasure[1].position;
            case eTreasureBoxType.Gold: return transTreasure[2].position;
        }
        // Any other box type gets Vector3.zero.
        return Vector3.zero;
    }

    public void SetTreasure( eTreasureBoxType boxType, int num ){
        switch (boxType)
        {
        case eTreasureBoxType.Bronze:
            objTreasure[0].SetActive(true);
            lblTreasureNum[0].text = num.ToString();
            // Reset before Play replays the pop tween on every count change.
            tweenTreasure[0].Reset();
            tweenTreasure[0].Play(true);
            break;
        case eTreasureBoxType.Silver:
            objTreasure[1].SetActive(true);
            lblTreasureNum[1].text = num.ToString();
            tweenTreasure[1].Reset();
            tweenTreasure[1].Play(true);
            break;
        case eTreasureBoxType.Gold:
            objTreasure[2].SetActive(true);
            lblTreasureNum[2].text = num.ToString();
            tweenTreasure[2].Reset();
            tweenTreasure[2].Play(true);
            break;
        }
    }

    // バトルセクション表示
    public void SetBattleSection(int cnt, int max)
    {
        lblBattleSection.text = "Wave " + cnt + "/" + max;
    }

    // マナ数を取る
    public void SetMana(int num, int val, bool isMove, Vector3 pos2d) {
		if (val > 0) {
            // A move gain skips the pickup effect and sound but still updates the icons.
            if ( !isMove ) {
                EffectManager.Get().Create2DEffect(new EffectDesc2d("Effect/Prefabs/BtlEff2d_managet", GetManaPosition(num)));
				Singleton<SoundManager>.GetInstance().PlaySE(eSound.MANA_SET);
			}
		}
		UpdateManaInfo(val);
	}

	/// <summary>
	/// Example, 5 mana: with set cost 2, icons 3 and 4 show Set because num - i is at most 2. After
	/// gaining 2, those icons show Get because num - addValue is 3. After spending 2 down to 3
	/// mana, icons 3 and 4 show Use.
	/// </summary>
	public void UpdateManaInfo(int addValue = 0) {
		int		num	= PlayerManager.Get().GetMana();
		string	name	= null;
		bool	flg = false;
		if (animManaList == null) {
			LogManager.debugServerLogLine("UpdateManaInfo animManaList is Null", true);
			return;
		}
		for (int i = 0; i < animManaList.Length; i++) {
			name = "BattleManaInfoOff";
			flg	= false;
			if (num > i) {
				if (manaCostSet >= num - i) {
					name = "BattleManaInfoSet";
					flg = true;
				} else if (manaCostSkill >= num - i) {
					name = "BattleManaInfoSkill";
					flg = true;
				}else if (addValue > 0 && num - addValue <= i) {
					name = "BattleManaInfoGet";
				} else {
					name = "BattleManaInfoOn";
				}
			} else {
				if (addValue < 0 && num - addValue > i) {
					name = "BattleManaInfoUse";
				} else {
					name = "BattleManaInfoOff";
				}
			}
			if (strManaList[i] != name) {
				if (strManaList[i] == "BattleManaInfoGet" && name == "BattleManaInfoOn") {
					// マナアイコン獲得アニメーション後に数字減算をする場合は、即減らす処理にまわる
				}else {
					animManaList[i].Play(name);
				}
				strManaList[i] = name;
				if(flg){
					// Set and Skill animations start 0.2 s further along per index, e.g. icon 3 at
					// 0.6 s.
					animManaList[i][name].time = 0.2f * (float)i;
				}
			}
		}
	}


	public void SetManaCost(int setCost, int skillCost) {
		manaCostSet = setCost;
		manaCostSkill = skillCost;
		UpdateManaInfo();
	}


	/// <summary>
	/// Example: 0 and 1 both map to the first point, 10 maps to index 7.
	/// </summary>
	public Vector3 GetManaPosition(int num) { return transManaNull[Mathf.Clamp(num - 1, 0, 7)].position; } // マナの数字は端数も含めて表示するので必ず１引いて表示

}
