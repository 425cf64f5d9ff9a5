//--- using宣言 ---------------------------------------
using UnityEngine;
using System;

/// <summary>
/// HP gauge that follows a unit on screen. It handles the delayed damage bar, the low-HP flash, the
/// timed hiding of the name icon, stacked damage/heal popups and zoom scaling. For the local
/// player, or once the gauge is switched to Boss, it owns a StatusDirection indicator.
/// </summary>
public class StatusGauge : MonoBehaviour {

  public Transform     gaugeTransform;             //ゲージのTransform
  public Animation     gaugeAnim;                  //ゲージのアニメーション
  public Transform     topTrans;                   //続合表示用Transform
  public GameObject    lifeIcon;                   //名前のアイコン

  public GameObject    objOwnIcon;                 //プレイヤー関連
  public UISprite      sprOwnIcon;
  public UISprite      sprJobIcon;

  public GameObject    objEnableSkill;             //スキル可能
  public GameObject    objSilence;                 //沈黙
  public GameObject    objWarning;                 //瀕死表示
  public UISprite      sprWarning;


  /// <summary>
  /// These arrays are indexed by eGaugeType. Max sizes them to two entries, Normal and Boss.
  /// </summary>
  public GameObject[] objGauge = new GameObject[(int)eGaugeType.Max];
  public UISlider[]    sliderGauge = new UISlider[(int)eGaugeType.Max];
  public UISlider[]    sliderGaugeDmg = new UISlider[(int)eGaugeType.Max];
  public UISprite[]    sprGauge = new UISprite[(int)eGaugeType.Max];

  public enum eGaugeType {
    Normal,
    Boss,
    Max,
  }


  /// <summary>
  /// In slot mode the gauge uses positions as given without world-to-GUI conversion, keeps scale 1,
  /// creates no indicator and spawns no popups.
  /// </summary>
  public bool IsSlot {                                //スロット表示かどうか
    get ;
    set ;
  }

  private UnitParameter    myParam;             //UnitParameterへの参照
  private eGaugeType       gaugeType;           //ゲージの種類
  private Color            gaugeColor;          //ゲージカラー
  /// <summary>
  /// Seconds left before lifeIcon is hidden again. It only counts down while hideFlag is true.
  /// </summary>
  private float            counter;             //表示時間のカウンタ
  private float            decCounter;          //遅延ゲージのカウンタ
  private readonly float   decDispTime = 1.0f;  //遅延ゲージの表示時間
  private float            warningCounter;      //瀕死表示のカウント
  private bool             decFlag;             //遅延ゲージ計算フラグ
  /// <summary>
  /// True when lifeIcon auto-hides after a change. It is false for the local player and for Boss
  /// gauges, and only those two show the low-HP warning.
  /// </summary>
  private bool             hideFlag;            //名前のアイコンを消す
  private StatusDirection  direction;           //方向インジケータ

  private readonly float   messageOffsetStart = 20f;  //メッセージのオフセット開始位置
  private readonly float   messageOffsetMax = 120f;   //メッセージのオフセット最大位置
  private float            messageOffsetTime;         //メッセージのオフセット時間
  private float            messageOffsetY;            //メッセージのオフセット位置
  private float            topOffsetY;                //キャラクター中心からのオフセット

  /// <summary>
  /// 初期化
  /// </summary>
  public void Initialize(UnitParameter param, float boundSize, bool isSlot = false) {
    myParam = param;
    IsSlot = isSlot;

    // A positive gauge_y is used directly and zero falls back to boundSize. A negative gauge_y is
    // added to boundSize. Example: boundSize 3 and gauge_y -0.5 give 2.5.
    if(0f <= param.gauge_y) {
      topOffsetY = (0f < param.gauge_y) ? param.gauge_y : boundSize;
    } else {
      topOffsetY = boundSize + param.gauge_y;
    }


    UIWidget[] widget = GetComponentsInChildren<UIWidget>();
    for(int i = 0; i < widget.Length; ++i) {
      // Each unit gets its own band of 10 NGUI depths, and players get a further +1000 so their
      // gauges draw above other units.
      widget[i].depth += (param.offsetKey * 10);

      if(param.type == eUnitType.Player) {
        widget[i].depth += 1000;
      }
    }

    lifeIcon.SetActive(false);

    hideFlag = true;
    gaugeType = eGaugeType.Normal;
    objGauge[0].SetActive(true);
    objGauge[1].SetActive(false);

    //瀕死表示はすべて止める
    objWarning.SetActive(false);

    objOwnIcon.SetActive(myParam.type == eUnitType.Player && IsSlot == false);
    sprJobIcon.gameObject.SetActive(myParam.type == eUnitType.Player && IsSlot == false);
    if(myParam.type == eUnitType.Player) {
      //プレイヤーユニット
      UserStatus userData = PlayerManager.Get().GetUserData(param.userId);
      gaugeColor = new Color(0.4f,0.93f,0.00f);
      sprOwnIcon.color = BattleDefine.GetUserColor(eUserColorType.Default, userData.userInfo.room_user_data_no);

			bool bOWN = PlayerManager.Get().IsOwn(myParam.userId);
			objEnableSkill.SetActive(bOWN && IsSlot == false);
			if(bOWN == true) {
						//自分であれば
            lifeIcon.SetActive(true);
						hideFlag = false;

            // Only the local player's gauge outside slot mode creates a Player indicator. The
            // indicator is parented to panelIndicator2 instead of to this gauge.
            if(IsSlot == false) {
              //インディケータを探す
              StatusDirection dir = NGUITools.AddChild(InterfaceManager.Get().panelIndicator2, Resources.Load("2D/Battle/Prefab/BattleStatusDirection") as GameObject).GetComponent<StatusDirection>();
              dir.Initialize(StatusDirection.eDirType.Player, myParam.unitId);
              direction = dir;
            }
			} else {
						//自分でなければ
						sprOwnIcon.spriteName = userData.userInfo.room_user_data_no.ToString() + "P";
						sprOwnIcon.MakePixelPerfect();
			}

      sprJobIcon.spriteName = UnitSceneUtil.GetUnitJobIconName(param.job);

    } else {
      gaugeColor = new Color(1.00f,0.77f,0.04f);
      objEnableSkill.SetActive(false);
    }

    // The colour is applied to the sprite of the current gauge type only.
    sprGauge[(int)gaugeType].color = gaugeColor;

    //メッセージ
    messageOffsetY = messageOffsetStart;

    if(IsSlot) {
      topTrans.localPosition = new Vector3(0f, 42f, -20f);
    }
  }

  public void SetGaugeType(eGaugeType type) {
    gaugeType = type;
    switch(gaugeType) {
    case eGaugeType.Normal:
      objGauge[0].SetActive(true);
      objGauge[1].SetActive(false);
      break;
    case eGaugeType.Boss:
      objGauge[0].SetActive(false);
      objGauge[1].SetActive(true);

      lifeIcon.SetActive(true);
      hideFlag = false;
      // The null check keeps repeated Boss calls, or a player that already has an indicator, from
      // creating a second one.
      if(direction == null && IsSlot == false) {
        StatusDirection dir = NGUITools.AddChild(InterfaceManager.Get().panelIndicator2, Resources.Load("2D/Battle/Prefab/BattleStatusDirection") as GameObject).GetComponent<StatusDirection>();
        dir.Initialize(StatusDirection.eDirType.Boss);
        direction = dir;
      }
      break;
    }
  }

  private void OnDestroy() {
    // The indicator sits under another panel, so it is not destroyed together with this object and
    // has to be removed here.
    if(direction != null) {
      UnityEngine.Object.Destroy(direction.gameObject);
    }
  }

  /// <summary>
  /// 更新
  /// </summary>
  private void Update() {
    //ヒットのカウンタ
    if(hideFlag == true && 0.0f < counter) {
      // The icon timer runs on Time.deltaTime, while the delayed bar below runs on the battle's
      // delta time.
      counter -= Time.deltaTime;
      if(counter <= 0.0f) {
        lifeIcon.SetActive(false);
      }
    }

    //遅延ゲージ処理
    if(decFlag == true) {
      // The damage bar waits decDispTime, 1 s, after the last hit. Then it drains at 1.0 per
      // second until it drops below the real bar. Example: a fall from 0.8 to 0.5 shows for 1 s
      // and then drains in about 0.3 s.
      decCounter -= BattleManager.Get().GetDeltaTime();
      if(decCounter <= 0.0f) {
        float val = sliderGaugeDmg[(int)gaugeType].sliderValue - (1.0f * BattleManager.Get().GetDeltaTime());
        sliderGaugeDmg[(int)gaugeType].sliderValue = val;

        //一定時間が経過したらカウントを止める
        if(val < sliderGauge[(int)gaugeType].sliderValue) {
          decFlag = false;
        }
      }
    }

    //瀕死表示は一長一短ある。
    //お色直しでスプライトが再生成される場合にobjWarningのActiveがオン判定される場合があるのでその対応。
    if(hideFlag == false) {
      // Only gauges with hideFlag false reach this check. While the unit is in a pinch, alpha runs
      // 0.5+0.5·sin(5π·t), which swings between 0 and 1 every 0.4 s.
      if(false == myParam.IsPinch()) {
        if(objWarning.activeInHierarchy == true) {
          //瀕死ではない
          objWarning.SetActive(false);
        }
      } else {
        warningCounter = warningCounter + Time.deltaTime;
        float alpha = 0.5f + 0.5f * Mathf.Sin(Mathf.PI * warningCounter * 5f);
        sprWarning.color = Color.red * alpha;
        objWarning.SetActive(true);
      }
    }


    //メッセージのオフセット処理
    if(messageOffsetY > messageOffsetStart) {
      // One second without a new message puts the popup offset back to its start height.
      messageOffsetTime = messageOffsetTime - Time.deltaTime;
      if(messageOffsetTime <= 0f) {
        //メッセージオフセットを解除
        messageOffsetY = messageOffsetStart;
      }
    }
  }

  public void UpdatePosition(Vector3 pos) {
    Vector3 posGUI = pos;

    if(IsSlot == false) {
      // The head offset is added in world units before conversion, so the gauge sits above the
      // unit.
      pos.y = pos.y + topOffsetY;
      posGUI = CameraManager.Get().WorldToGUI(pos);
    }

    gaugeTransform.position = new Vector3(posGUI.x, posGUI.y, gaugeTransform.position.z);

    if(direction != null) {
      // The indicator gets the gauge's local position, with bAlwaysShow left at its default of
      // false.
      direction.UpdatePosition(gaugeTransform.localPosition);
    }

    //縮小処理
    CameraManager cameraMgr = CameraManager.Get();
    // At the default zoom the scale is 1. It moves by the zoom ratio and is clamped to 0.5..1.5.
    // Example: a zoom 1.5 times the default gives 0.5.
    float scale = Mathf.Clamp(2f - cameraMgr.GetZoom() / cameraMgr.orthoYDefCnst, 0.5f, 1.5f);

    if(IsSlot == true) {
      topTrans.localScale = new Vector3(1f, 1f, 1f);
    } else {
      topTrans.localScale = new Vector3(scale, scale, scale);
    }

  }


  public void SetGauge(float val) {
    float prev = sliderGauge[(int)gaugeType].sliderValue;

    // Setting the same value again does nothing: no icon, no timer and no animation.
    if(prev != val) {
      lifeIcon.SetActive(true);
      sliderGauge[(int)gaugeType].sliderValue = val;
			if(hideFlag == true) {
				// A change shows the icon for 3 s. SetDisplay uses 2 s.
				counter = 3.0f;
			}

      if(prev > val) {
        //遅延ゲージ
        if(decCounter <= 0.0f) {
          sliderGaugeDmg[(int)gaugeType].sliderValue = prev;
          decCounter = decDispTime;
          decFlag = true;
        } else {
          decCounter = decDispTime;
        }

        gaugeAnim.Rewind();
        gaugeAnim.Play();
      }
    }
  }

  /// <summary>
  /// ゲージの特殊効果
  /// </summary>
  public void SetStatus(bool isSilence, bool isPoison) {
    objSilence.SetActive(isSilence && IsSlot == false);
    // Poison overrides the colour with magenta. Otherwise the colour chosen in Initialize is
    // restored.
    sprGauge[(int)gaugeType].color = isPoison == true ? new Color(1f,0f,1f) : gaugeColor;
  }

  /// <summary>
  /// 奥義の使える使えないの描画切り替え
  /// </summary>
  public void SetSkill(bool enableSkill) {
    //今はプレイヤーキャラクターしかない。
    objEnableSkill.SetActive(enableSkill && IsSlot == false);
  }

	/// <summary>
	/// インフォメーション
	/// </summary>
	public void SetInformation(bool isSkill) {
	}

  /// <summary>
  /// ゲージ表示
  /// </summary>
  public void SetDisplay() {
    if(hideFlag == true) {
			lifeIcon.SetActive(true);
			counter = 2.0f;
		}
  }


  /// <summary>
  /// メッセージ表示
  /// </summary>
  public void SetMessage(StatusMessage.eMessageType msgType, eAttackType atkType, int value = 0, bool bPlayer = false, int user_no = 0) {
    if(IsSlot == false) {
      GameObject obj = NGUITools.AddChild(gaugeTransform.gameObject, Resources.Load("2D/Battle/Prefab/BattleStatusMessage") as GameObject);
      StatusMessage msg = obj.GetComponent<StatusMessage>();

      msg.Initialize(msgType, atkType, myParam, value, bPlayer, user_no, topOffsetY + messageOffsetY);
    }
    //順序変更を出来るようになるため、複数出す場合のため、縦をずらす。
    messageOffsetY = (messageOffsetY >= messageOffsetMax) ? messageOffsetStart : (messageOffsetY + 25.0f);
    messageOffsetTime = 1.0f;
  }


	public void SetActive(bool flag) {
		this.gameObject.SetActive(flag);
	}

  /// <summary>
  /// 位置を取得
  /// </summary>
  public Vector3 GetPosition() {
    return gaugeTransform.position;
  }

  public Vector3 GetLocalPosition() {
    return gaugeTransform.localPosition;
  }
}
