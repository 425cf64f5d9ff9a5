/*
 * Shows one player's name plate. Init hides the plate and its treasure icon. SetPlayerInfo shows
 * the plate and fills in the name, the user colour and a number sprite, which is "YOU" for the
 * local player and "<no>P" for anyone else. SetItemEffect shows the treasure icon only when the
 * item effect is inside its time window and its type is DropRate.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UserStatusInfo : MonoBehaviour {

  //--- 変数宣言 ------------------------------------------------------------------------------
  [SerializeField]
  private UILabel m_lblName;            // プレイヤー名

  [SerializeField]
  private UISprite m_sprPlate;            // プレイヤー名のプレート

  [SerializeField]
  private UISprite m_sprNumber;           // プレイヤーの番号

  [SerializeField]
  private TreasureIcon m_tresureIcon;     // お宝アイコン

  //--- 関数宣言 ------------------------------------------------------------------------------


  /// <summary>
  /// 初期化
  /// </summary>
  public void Init() {
    m_tresureIcon.gameObject.SetActive(false);
    this.gameObject.SetActive(false);
  }

  /// <summary>
  /// プレイヤー情報表示
  /// </summary>
  public void SetPlayerInfo(UserStatus user) {
    this.gameObject.SetActive(true);
    m_lblName.text = ":"+user.userInfo.name;
    m_sprPlate.color  = BattleDefine.GetUserColor(eUserColorType.Default, user.userInfo.room_user_data_no);

    // Ownership is checked with room_user_data_id, while colour and number use room_user_data_no.
    if (PlayerManager.Get().IsOwn(user.userInfo.room_user_data_id)) {
      //自分だったら"YOU"
      m_sprNumber.spriteName = "YOU";
    }
    else {
      //自分じゃなかったら番号
      m_sprNumber.spriteName = user.userInfo.room_user_data_no.ToString()+"P";
    }
    m_sprNumber.MakePixelPerfect();
    m_sprNumber.color = BattleDefine.GetUserColor(eUserColorType.Default, user.userInfo.room_user_data_no);
    // This multiplies the current scale after MakePixelPerfect has sized the sprite.
    m_sprNumber.transform.localScale *= 0.7f;
  }

  /// <summary>
  /// アイテム効果表示
  /// </summary>
  public void SetItemEffect(ItemEffectInfo info) {
    // The icon is hidden first, so a null or expired effect leaves it off.
    m_tresureIcon.gameObject.SetActive(false);
    if (info == null) {
      return;
    }

    if (Util.IsOnTime(info.start_time, info.end_time)) {
      //おたからチケットを所持している場合
      SetEffectType((eItemEffectType)info.effect_type, info.effect_value);
    }
  }

  /// <summary>
  /// ルート抽選の効果設定
  /// </summary>
  private void SetEffectType(eItemEffectType type, int value) {
    // Only DropRate shows anything. Every other type leaves the icon hidden.
    switch(type) {
      case eItemEffectType.DropRate:
        SetDropRate(value);
        break;
      default:
        break;
    }
  }

  // おたから発生率
  private void SetDropRate(int value) {
    m_tresureIcon.gameObject.SetActive(true);
    m_tresureIcon.UpdateIcon(value);
  }
}
