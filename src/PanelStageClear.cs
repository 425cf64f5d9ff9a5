/*
 * Runs the quest clear sequence. Start fills the top attack and support cards from the clear
 * result, then plays the clear jingle and clip. Update plays the ranking clip only when two or
 * more users were in the room. It then holds the display for three seconds or until a tap, asks
 * the battle manager to end the battle with the clear event, and waits in End.
 */
using UnityEngine;

/**
 * クエスト成功時の演出
 */
public class PanelStageClear : MonoBehaviour
{
	private enum eMode
	{
		Clear,		// 初期ステージクリア
		Ranking,	// ランキング出現
		Disp,		// 表示
		End,		// 終了(消えたあとの待ち時間)
	}

	public SectionResultData[] resultData;	// ランキング表示情報
	public Transform effectParent;

	private Animation myAnim;

	private eMode mode;
	private float counter;

	private void Start()
	{
		// ランキング
		ClearRetPacket result = EnemyManager.Get().GetClearResult();
		// A missing rank passes 0, which SetResultData treats as any other id, normally giving the
		// placeholder card.
		SetRanking(
			result.top_attack_rank != null ? result.top_attack_rank.unit_player_data_id : 0,
			result.top_support_rank != null ? result.top_support_rank.unit_player_data_id : 0
		);

		// SE再生
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.JINGLE_QUEST_CLEAR);

		// 演出開始
		myAnim = GetComponent<Animation>();

		myAnim.Play("BattleStageClear");
		mode = eMode.Clear;
	}

	public void SetRanking(long attack_data_id, long support_data_id)
	{
		PanelSectionResult.SetResultData(resultData[(int)PanelSectionResult.eResultType.Attack], attack_data_id);
		PanelSectionResult.SetResultData(resultData[(int)PanelSectionResult.eResultType.Support], support_data_id);
	}


	private void Update()
	{
		const float DISP_MAXTIME = 2.0f + 1.0f;

		switch (mode)
		{
		// クリア演出終了
		case eMode.Clear:
			{
				if ( !myAnim.isPlaying )
				{
					// 2人以上で対戦時
					if (EnemyManager.Get().GetClearResult().room_user_num >= 2)
					{
						myAnim.Play("BattleClearRanking");
						mode = eMode.Ranking;
					}
					else
					{
						mode = eMode.Disp;
						counter = DISP_MAXTIME;
					}
				}
			}
			break;

		// ランキング演出終了
		case eMode.Ranking:
			{
				if (!myAnim.isPlaying)
				{
					mode = eMode.Disp;
					counter = DISP_MAXTIME;
				}
			}
			break;

		// 表示
		case eMode.Disp:
			{
				counter -= BattleManager.Get().GetDeltaTime();

				bool bEnd = counter <= 0;

				// タップしてもスルーOK
				if (counter - DISP_MAXTIME <= 0 && Input.GetMouseButtonDown(0))
				{
					bEnd = true;
				}

				if( bEnd )
				{
					BattleManager.Get().ExecBattleEnd(BattleManager.eEndFlag.ClearEvent);

					mode = eMode.End;

					// @memo 閉じたら外部から Dismiss 呼ばれます
				}
			}
			break;
		}
	}

	// 閉じる(閉じたら外部から Dismiss 呼ばれます)
	private void Dismiss()
	{
	}

	/// <summary>
	/// Called by an animation event. It spawns the named prefab from Effect/Prefabs at
	/// effectParent's position, parented under it.
	/// </summary>
	public void AnimEvent_PlayEffect2D(string effname)
	{
		EffectDesc2d eff = new EffectDesc2d(
				"Effect/Prefabs/" + effname,
				effectParent.position,
				effectParent);

		EffectManager.Get().Create2DEffect(eff);
	}
}
