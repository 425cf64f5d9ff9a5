/*
 * Pause panel. Appear shows it, saves the battle time scale, sets it to 0 unless a socket
 * connection exists, hides the menu button and hooks the back button. Disappear undoes this once
 * per Appear, guarded by isDisappear; the reverse tween's end deactivates the object. Update
 * closes it, and any retire dialog, when the battle sequence leaves Battle and StageView.
 */
using UnityEngine;

public class PanelPause : MonoBehaviour {
	public UITweener	tweener;

	private float preScale;
	DialogDesc dialogDesc;

    private bool isDisappear = false;

	void Awake() {
		dialogDesc = null;
	}

	void Start() {
	}

	void Update() {
		if (BattleManager.Get().GetSequence() != BattleManager.eSeq.Battle&& BattleManager.Get().GetSequence() != BattleManager.eSeq.StageView){
			if (dialogDesc != null) {
				dialogDesc.ReqClose();
				dialogDesc = null;
			}
			Disappear(false);
		}
	}

    // オプション画面のキャンセルボタンを押した時のコールバック
    private void DisappearBackButtonCallback()
    {
        // システムダイアログが出ている時はスルー
        if (Singleton<SceneManager>.GetInstance().IsOpenSystemDialog())
        {
            return;
        }

        Disappear(false);
    }

	public void Appear() {
        isDisappear = false;
		
		gameObject.SetActive(true);
        //エフェクト
		tweener.Play(true);
		preScale		= BattleManager.Get().GetTimeScale();
        // ソケット接続していない時のみポーズ
        if (!Singleton<NetworkManager>.GetInstance().SocketConnection)
        {
		    BattleManager.Get().SetTimeScale(0);
        }
		InterfaceManager.Get().sprMenu.gameObject.SetActive(false);
        ApePlugin.ButtonInterface.SetBackBtnCallback(DisappearBackButtonCallback);
	}

	public void Disappear(bool isDestroy = false) {
        if (this.isDisappear)
        {
            return;
        }

        ApePlugin.ButtonInterface.SetBackBtnCallback(null);

		tweener.Play(false);
		// preScale is restored only when the game was actually stopped, so a connected game that
		// kept running keeps its current scale.
		if (BattleManager.Get().GetTimeScale() <= 0) {
			BattleManager.Get().SetTimeScale(preScale);
		}

        isDisappear = true;

		InterfaceManager.Get().sprMenu.gameObject.SetActive(true);
		if (isDestroy) {
			Destroy(gameObject);
		}
	}
	/// <summary>
	/// Stays true until the closing tween ends and deactivates the object.
	/// </summary>
	public bool IsPause() {
		return gameObject.activeInHierarchy;
	}

	// ボタン押下
	void OnClickOK() {
		if (isDisappear) {
			return;
		}
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_1);
		Disappear(false);
	}
	void OnClickRetire() {
		if (isDisappear) {
			return;
		}
		Singleton<SoundManager>.GetInstance().PlaySE(eSound.BUTTON_2);
		// The dialog reference is cleared on either answer; confirming retires the battle and
		// destroys the panel.
		dialogDesc	= MessageHandle.Handle(eMessageCode.BattleConfirmRetire, delegate(bool result) {
			dialogDesc = null;
			if (result) {
				BattleManager.Get().ExecGameOver();
				Disappear(true);
			}
		}, new MessageExDesc(), InterfaceManager.Get().panelDialog);
	}

	//=================================================================================================================
	//		アニメーション
	//=================================================================================================================

	private void TweenEventReceiver(UITweener sender) {
		// Only the end of the closing tween hides the panel; the opening tween ending does
		// nothing.
		if (sender.direction == AnimationOrTween.Direction.Reverse) {
			gameObject.SetActive(false);
		}
	}

}
