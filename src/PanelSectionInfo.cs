/*
 * Plays the intro banner for a battle section. Awake works out the current and total section
 * numbers, picks the animation clip and sets the digit sprites. It also passes both numbers to the
 * battle info panel, moves the camera to the gate view, and plays the boss BGM on a boss section.
 * Update waits until the camera leaves gate view, plays the Go clip with its sound, and switches
 * to Finish when that clip stops. Callers poll IsEnd and then call Dismiss.
 */
using UnityEngine;

/**
 * バトルセクション情報
 */
public class PanelSectionInfo
	: MonoBehaviour
{
	private enum eMode
	{
		Ready,		/// ステータス移行待ち
		GateOpen,
		Go,
		Finish,
	}

	public UISprite sprNum00;
	public UISprite sprNum0;
	public UISprite sprMax00;
	public UISprite sprMax0;

	private eMode mode;
	private Animation myAnim;
	private Transform enemyRoot;
	private float counter;
	private float counterMax;

	private void Awake()
	{
		// アトラスファイルが不要になるのでアンロードしておく
		CommonUtil.UnloadAndCollect();

		// ステート
		mode = eMode.Ready;

		// アニメーション
		myAnim = GetComponent<Animation>();

		// カウンタ
		counter = counterMax = 4.0f;

		// The current section is the enemy manager's count plus one. Both numbers are capped at 99
		// because only two digit sprites show each one.
		int section = Mathf.Min(99, EnemyManager.Get().GetSectionCnt() + 1);
		int maxSection = Mathf.Min(99, DataManager.eneset.section_list.Length);
		// Battle 部分はUIのフォントを使用したいのでアニメーションでは使用しない
		string prefix = "BattleSectionInfo_Battle_2digit";
		if( maxSection<10 )prefix = "BattleSectionInfo_Battle_1digit";
		// The Last clip needs more than one section, so a one-section quest still gets a digit
		// clip.
		if(section>1 && section==maxSection)prefix = "BattleSectionInfo_Last";
		myAnim.Play(prefix);

		// Splits the number into tens and ones, so 7 gives the sprite names battle_0 and battle_7.
		int num10 = section/10;
		int num1 = section - num10 * 10;
		sprNum00.spriteName = "battle_" + num10;
		sprNum0.spriteName = "battle_" + num1;

		num10 = maxSection / 10;
		num1 = maxSection - num10 * 10;
		sprMax00.spriteName = "battle_" + num10;
		sprMax0.spriteName = "battle_" + num1;

		InterfaceManager.Get().panelBattleInfo.SetBattleSection(section, maxSection);

		mode = eMode.GateOpen;
		
		// ゲートまでカメラを移動させてから、アニメーション
		CameraManager.Get().SetCamMode(CameraManager.eMode.GateView);

		if (EnemyManager.Get().IsBossSection())
		{
			QuestInfo questInfo = DataManager.worldInfo.GetQuestInfo(DataManager.questMstId);
			BattleManager.Get().PlayBGM(questInfo.lastwave_bgm);
		}

		Singleton<SoundManager>.GetInstance().PlaySE(eSound.WINDOW_OPEN02);
	}


	private void Update()
	{
		// The counter runs down every frame in every mode.
		counter -= BattleManager.Get().GetDeltaTime();
		switch( mode )
		{
		case eMode.Ready:
			{
				UpdateEnemyPosition();
				if( counter<=0.0f )
				{
					mode = eMode.GateOpen;
					CameraManager.Get().SetCamMode(CameraManager.eMode.GateView);
					Destroy(enemyRoot.gameObject);
					enemyRoot = null;
				}
			}break;

		case eMode.GateOpen:
			{
				// The camera leaving GateView is the signal to go on; until then the panel stays
				// in GateOpen.
				if( CameraManager.Get().GetCamMode()!=CameraManager.eMode.GateView )
				{
					mode = eMode.Go;
					myAnim.Play("BattleSectionInfo_Go");
					Singleton<SoundManager>.GetInstance().PlaySE(eSound.GO);
				}
			}break;

		case eMode.Go:
			{
				// アニメーション終わり
				if (!myAnim.isPlaying)
				{
					mode = eMode.Finish;
				}
			}break;
		}
	}

	private void UpdateEnemyPosition()
	{
		// Maps counter from counterMax..0 to 1..-1 and cubes it, so x runs from 5 to -5 and slows
		// near the centre. With counter 3 of 4 this gives 0.5, cubed 0.125, so x is 0.625.
		float value = counter / counterMax * 2.0f - 1.0f;
		value *= value * value;
		enemyRoot.localPosition = new Vector3(5.0f * value, -0.7f, 0.0f);
	}

	private void OnClickNext()
	{
		if( Singleton<NetworkManager>.GetInstance().SocketConnection==false )
		{
		}
	}

	//============================================================
	// パブリック関数
	//============================================================
	public void Dismiss()
	{
		if (enemyRoot != null)
		{
			Destroy(enemyRoot.gameObject);
		}
		Destroy(gameObject);
	}

	public bool IsEnd()
	{
		return mode == eMode.Finish;
	}
}
