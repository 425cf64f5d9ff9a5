//--- using宣言 ---------------------------------------
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Voice stamp. In select mode it just shows the choice. A placed stamp follows its world position
/// each frame, is clamped to the screen edge with shrinking, and points its base toward the real
/// spot. The local player's stamp first arcs upward for 0.5 s and then becomes a placed stamp.
/// Placed stamps destroy themselves when their clip ends.
/// </summary>
public class VoiceMessage : MonoBehaviour {

  //ボイスの表示の状態
  private enum eMode {
    DispSelect,          //選択したとき
    DispPlace,           //置いた位置
    DispThrow            //投げている最中
  }
  
  //オブジェクト参照
  public UISprite sprMessage;
  public UISprite sprIcon;
  public UISprite sprPlayerNo;
  public Transform transBase;
  public Collider myCollider;

  //ボイスメッセージ
  public string  message;

  //ローカルの参照
  public Transform myTransform;  //Transform
  public Animation myAnim;       //アニメーション
  private eMode    mode;         //描画デザインモード
  private float    moveTime;     //動作時間
  private float    moveTimeMax;  //動作時間
  private Vector3  position;     //位置（UI座標）
	
	//----------------------------------------------------------------
	//---- sound

	private static Dictionary<string, int> uk;

  /// <summary>
  /// 初期化初期化の直後タイミングで処理される
  /// </summary>
  private void Awake() {
    //各参照
    myTransform = transform;
    myAnim = GetComponent<Animation>();
  }


  /// <summary>
  /// （選択中）
  /// </summary>
  public void InitSelectVoice(string msg) {
    message = msg;
    mode = eMode.DispSelect;
    sprPlayerNo.gameObject.SetActive(false);

    sprMessage.spriteName = msg;
    sprMessage.MakePixelPerfect();
    // The selection is coloured with the local room user colour.
    sprMessage.color = BattleDefine.GetUserColor(eUserColorType.Default, DataManager.room.room_user_data_no);

    sprMessage.transform.localPosition = new Vector3(0f, 25f, 0f);
    
    sprIcon.spriteName = msg + "_obj";
    sprIcon.MakePixelPerfect();

    myAnim.Play("BattleVoiceBack");
  }

  /// <summary>
  /// （置かれている）
  /// </summary>
  public void InitPlaceVoice(long id, string msg, Vector3 pos) {
    message = msg;
    mode = eMode.DispPlace;

    sprMessage.spriteName = message;
    sprMessage.MakePixelPerfect();
    
    UserStatus user = PlayerManager.Get().GetUserData(id);
    // When the user is not found, the sprites keep their current colours and number.
    if(user != null) {
      Color col = BattleDefine.GetUserColor(eUserColorType.Default, user.userInfo.room_user_data_no);
      sprMessage.color = col;
      sprPlayerNo.color = col;
      sprPlayerNo.spriteName = user.userInfo.room_user_data_no.ToString()+"P";
      sprPlayerNo.MakePixelPerfect();
    }

    sprMessage.transform.localPosition = new Vector3(0f, 25f, 0f);
    
    sprIcon.spriteName = msg + "_obj";
    sprIcon.MakePixelPerfect();
    
    position = pos;
    myTransform.position = CameraManager.Get().WorldToGUI(pos);

    // Placed stamps have their collider turned off.
    myCollider.enabled = false;

    //投げる最中か
    if(PlayerManager.Get().IsOwn(id)) {
      mode = eMode.DispThrow;
      moveTime = 0.5f; 
      moveTimeMax = 0.5f; 
      myAnim.Play("BattleVoiceThrow");
      myTransform.localScale = new Vector3(1.5f,1.5f,1.5f);
    } else {
      myAnim.Play("BattleVoiceSet");
    }
		
		//----------------------------------------------------------------
		//---- sound
		switch( msg ) {
		case "pinch":
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.VOICE_PINCH);
			break;
		case "GOODJOB":
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.VOICE_IIYO);
			break;
		case "yorosiku":
			Singleton<SoundManager>.GetInstance().PlaySE(eSound.VOICE_YOROSHIKU);
			break;
		}
    
  }

  /// <summary>
  /// 更新
  /// </summary>
  private void Update () {
    // Select mode has no per-frame work.
    switch(mode) {
    case eMode.DispPlace: UpdatePlace(); break;
    case eMode.DispThrow: UpdateThrow(); break;
    }
  }

  /// <summary>
  /// （置かれている）
  /// </summary>
  private void UpdatePlace() {
    myTransform.position = CameraManager.Get().WorldToGUI(position);

    Vector3 wpos = myTransform.localPosition;
    //はみ出し処理
    float   scale_pos = 1.0f;
    float   scale_min = 0.7f;

    float   dir_range_x1 = -280f;
    float   dir_range_x2 =  280f;
    float   dir_range_y1 = -300f;
    float   dir_range_y2 =  480f;
    float   scale_range_mergin = 200f;

    if(wpos.x <= dir_range_x1) {
      scale_pos = Mathf.Min(scale_pos, Mathf.Max(scale_min, 1f - (dir_range_x1 - wpos.x) / scale_range_mergin));
      wpos.x = dir_range_x1;
    }
    if(wpos.x >= dir_range_x2) {
      scale_pos = Mathf.Min(scale_pos, Mathf.Max(scale_min, 1f - (wpos.x - dir_range_x2) / scale_range_mergin));
      wpos.x = dir_range_x2;
    }
    if(wpos.y <= dir_range_y1) {
      scale_pos = Mathf.Min(scale_pos, Mathf.Max(scale_min, 1f - (dir_range_y1 - wpos.y) / scale_range_mergin));
      wpos.y = dir_range_y1;
    }
    if(wpos.y >= dir_range_y2) {
      scale_pos = Mathf.Min(scale_pos, Mathf.Max(scale_min, 1f - (wpos.y - dir_range_y2) / scale_range_mergin));
      wpos.y = dir_range_y2;
    }

    // When clamped, the base turns toward the true position, measured from a point 40 units below
    // it.
    if(scale_pos < 1.0f) {
      float offsety = 40f;

      float dist_x = myTransform.localPosition.x - wpos.x;
      float dist_y = myTransform.localPosition.y - offsety - wpos.y;
      float angle  = 57.29578f * Mathf.Atan2(dist_y, dist_x) + 90f;
      transBase.localRotation = Quaternion.Euler(0,0,angle);
      
      myTransform.localPosition = wpos;
      myTransform.localScale = new Vector3(scale_pos, scale_pos, scale_pos);
    } else {
      transBase.localRotation = Quaternion.identity;
    }


    // Only placed stamps remove themselves when their clip stops.
    if(myAnim.isPlaying == false) {
      Destroy(this.gameObject);
    }
  }

  /// <summary>
  /// （投げられている）
  /// </summary>
  private void UpdateThrow() {
    myTransform.position = CameraManager.Get().WorldToGUI(position);
    
    Vector3 pos = myTransform.localPosition;
    moveTime -= BattleManager.Get().GetDeltaTime();
    // r falls from 1 to 0 and t from 1 to -1. The lift is (1-t²)·200, which peaks at 200 halfway
    // through. Scale shrinks from 1.5 to 1. Example: moveTime 0.25 gives r 0.5, t 0, a lift of
    // +200 and scale 1.25.
    float r = Mathf.Max(moveTime / moveTimeMax, 0f);
    float t = r * 2.0f - 1.0f;
    pos.y += (1.0f - t*t) * 200f;
    myTransform.localPosition = pos;
    float sc = 1f + r * 0.5f;
    myTransform.localScale = new Vector3(sc,sc,sc);

    // When the throw ends, the stamp switches to placed mode and plays its placed clip.
    if(moveTime <= 0f) {
      mode = eMode.DispPlace;
      myAnim.Play("BattleVoiceSet");
    }
  }

  public void AnimPlay(string animName) {
    myAnim.Play(animName);
  }
}
