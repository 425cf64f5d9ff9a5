//--- using宣言 ---------------------------------------
using UnityEngine;

/// <summary>
/// Floating number popup. Initialize picks the clip, colours and label. Update destroys the object
/// once the clip has stopped.
/// </summary>
public class StatusMessage : MonoBehaviour {
  public UILabel lblHero;
  public UILabel lblEnemy;
  public UISprite sprBgMyHeal;
  public UISprite sprBgMyDamage;
  public Transform transNumberRoot;

  public enum eMessageType {
    Damage,
    Heal,
    Poison,
  }


	/// <summary>
	/// Divides 0–255 channel values down to Unity's 0..1 range.
	/// </summary>
	public static readonly float max = 255f;
	public static readonly Color Red = new Color(255/max,111/max,111/max);
	public static readonly Color Purple = new Color(182/max,89/max,51/max);
	public static readonly Color Green = new Color(101/max,226/max,62/max);
	public static readonly Color Blue = new Color(100/max,209/max,231/max);
	public static readonly Color Yellow = new Color(255/max,212/max,61/max);


	private Transform myTransform;
  private Animation myAnim;
  private string motName;
  private UnitParameter unitParam;


  /// <summary>
  /// 初期化
  /// </summary>
  public void Initialize(eMessageType msgType, eAttackType atkType, UnitParameter unit, int value,
                         bool bPlayer, int user_no, float offsety) {

    motName = "BattleStatusMessageDmgL" ;

    //色設定
    Color col = Color.white;

    switch(msgType) {
      case eMessageType.Damage:
        if(atkType == eAttackType.Special || atkType == eAttackType.SpLong) {
          motName = "BattleStatusMessageDmgL";
        } else {
          motName = "BattleStatusMessageDmgM";
        }

        // For damage the caller's bPlayer is replaced by the unit's own type.
        bPlayer = (unit.type == eUnitType.Player);

        //自キャラクターのカラー
        if(bPlayer == true) {
          int user_color_no = -1;
          // The player colour is looked up only for a positive userId. Otherwise the background
          // keeps the colour it already has.
          if(unit.userId > 0) {
            UserStatus userData = PlayerManager.Get().GetUserData(unit.userId);
            user_color_no = userData.userInfo.room_user_data_no;

            sprBgMyDamage.color = BattleDefine.GetUserColor(eUserColorType.Damage, user_color_no);
          }
        } else if(0 < user_no) {
          sprBgMyDamage.color = BattleDefine.GetUserColor(eUserColorType.Damage, user_no);
        }

        if(atkType == eAttackType.Poison) {
          col = new Color(1f,0f,1f);
        }
        
        SetDigit(value, col, bPlayer);
        break;
      case eMessageType.Heal:
        if(atkType ==  eAttackType.SpHeal) {
          motName = "BattleStatusMessageHealL";
        } else {
          motName = "BattleStatusMessageHealM";
        }

        //味方の回復
        if(unit.type == eUnitType.Player) {
          int user_color_no = -1;
          if(unit.userId > 0) {
            UserStatus userData = PlayerManager.Get().GetUserData(unit.userId);
            user_color_no = userData.userInfo.room_user_data_no;

            sprBgMyHeal.color = BattleDefine.GetUserColor(eUserColorType.Heal, user_color_no);
          }
          col = Green;
        } else {
          //敵の回復
          col = Yellow;
        }
        // Heal numbers always go to lblEnemy, whoever is healed.
        SetDigit(value, col, false);
        break;
    }

    // offsety comes from the gauge: its head offset plus the current stack offset.
    myTransform.localPosition = new Vector3(0f, offsety, (-0.0f) );

    //アニメーション再生
    myAnim.Play(motName);
    // Sample applies the clip's pose right away instead of on the next animation update.
    myAnim.Sample();
  }

  private void Awake() {
    // Initialize uses these cached references, so Awake has to run before it.
    myTransform = transform;
    myAnim = GetComponent<Animation>();
  }

  // Use this for initialization
  private void Start () {
  }
  
  // Update is called once per frame
  private void Update () {
    // Once the clip ends the popup removes itself, so nothing else needs to destroy it.
    if(myAnim.isPlaying == false) {
      Destroy(this.gameObject);
    }
  }


  private void SetDigit(int value, Color col, bool bPlayer = false) {
    //-2147483648(-2^31)が入ってきたらあぶない。
    if(value == int.MinValue) {
      value = 0;
    }
    
    // Only the magnitude is shown. The kind of message is carried by the colour and the animation.
    string str = System.Math.Abs(value).ToString();
    if(bPlayer == true) {
      lblHero.gameObject.SetActive(true);
      lblEnemy.gameObject.SetActive(false);
      lblHero.text = str;
      lblHero.color = col;
    } else {
      lblHero.gameObject.SetActive(false);
      lblEnemy.gameObject.SetActive(true);
      lblEnemy.text = str;
      lblEnemy.color = col;
    }
  }
}
