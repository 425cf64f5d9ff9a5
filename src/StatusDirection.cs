//--- using宣言 ---------------------------------------
using UnityEngine;

/// <summary>
/// Edge-of-screen marker for a unit or goal. Its position is clamped inside a fixed area, the arrow
/// turns toward the target, and it is hidden by pushing z far back rather than by deactivating the
/// object.
/// </summary>
public class StatusDirection : MonoBehaviour {

  public Transform[] transPositionDir;                  //向き用のTransform
  public GameObject[] objPositionIcon;                  //向き用のアイコン
  public UITexture texPositionIcon;                     //プレイヤーユニットのアイコン
	public UISprite sprUserColorIcon;		                  //プレイヤー用の枠


	public enum eDirType {
		Player,
		Boss,
		Goal,
	}

  private eDirType dirType;                             //アイコンのタイプ
  private GameObject myObject;
  private Transform iconTransform;                      //アイコンのTransform

  /// <summary>
  /// Together with areaMax this sets the area to x -320..320 and y -280..500. After areaMargin is
  /// taken off, the marker is clamped to x -240..240 and y -200..420.
  /// </summary>
  private readonly Vector2 areaMin = new Vector2(-320f, -280f + 0f);              //表示範囲のMin
  private readonly Vector2 areaMax = new Vector2( 320f,  280f + 220f);            //表示範囲のMax
  private readonly float areaMargin = 80f;              //表示範囲のマージン

	/// <summary>
	/// Set per type in Initialize: 100 for Player and Boss, 150 for Goal.
	/// </summary>
	private float m_fICONDIST = 100f;											//アイコンと操作キャラクターの距離
	private Transform myTransform;
	/// <summary>
	/// In UpdatePosition this factor is applied while the target is inside the area. Outside the
	/// area the marker keeps its initial scale.
	/// </summary>
	private readonly float m_fSHRINKRATE = 0.8f;			        //エリア外縮小比率
	private Vector3 m_vScaleInit = new Vector3();			        //初期スケール

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(eDirType type, int unitid = 0) {
		dirType = type;
		myObject = this.gameObject;
		// The marker starts hidden, and only UpdatePosition can make it visible again.
		SetVisibility(false);

    myTransform = transform;

    switch(dirType) {
    case eDirType.Player:
      objPositionIcon[0].SetActive(true);
      objPositionIcon[1].SetActive(false);
      objPositionIcon[2].SetActive(false);
      // Only the Player case loads a texture and sets iconTransform, so SetIconSort needs a
      // Player-type marker.
      PlayerMstUnit unit = DataManager.unit.GetPlayerUnit(unitid);
      ResourceData data = Singleton<ResourceManager>.GetInstance().LoadAssetbundle(unit.GetImageIconName());
      texPositionIcon.mainTexture = (Texture)data.m_data;
	    sprUserColorIcon.color = BattleDefine.GetUserColor(eUserColorType.Default, DataManager.room.room_user_data_no);
      iconTransform = objPositionIcon[0].transform;

	    m_fICONDIST = 100f;

  		break;
    case eDirType.Boss:
      objPositionIcon[0].SetActive(false);
      objPositionIcon[1].SetActive(true);
      objPositionIcon[2].SetActive(false);

	    m_fICONDIST = 100f;
  		break;

    case eDirType.Goal:
      objPositionIcon[0].SetActive(false);
      objPositionIcon[1].SetActive(false);
      objPositionIcon[2].SetActive(true);

	    m_fICONDIST = 150f;
  		break;
    }

		// The scale is captured after setup and is the base for both scales used in
		// UpdatePosition.
		m_vScaleInit = this.transform.localScale;
	}

  /// <summary>
  /// 位置を更新
  /// </summary>
  public void UpdatePosition(Vector3 localpos, bool bAlwaysShow = false) {
    bool    bOutside = false;

    //エリア判定
    if(localpos.x < areaMin.x || areaMax.x < localpos.x || localpos.y < areaMin.y || areaMax.y < localpos.y) {
      bOutside = true;
    }

		if(bOutside == false) {
			myTransform.localScale = m_vScaleInit * m_fSHRINKRATE;
		} else {
			myTransform.localScale = m_vScaleInit;
		}
      
    //矢印の座標決定
		//アイコンの座標は矢印の座標から_fICONDISTだけ離す
    Vector3 pos  = new Vector3(Mathf.Clamp(localpos.x, areaMin.x + areaMargin, areaMax.x - areaMargin),
                               Mathf.Clamp(localpos.y, areaMin.y + areaMargin, areaMax.y - areaMargin),
                               myTransform.localPosition.z);

		// Example: localpos (400, 0) is clamped to (240, 0). A point inside the margin keeps its
		// own coordinates.
		myTransform.localPosition = pos;

		//矢印の角度決定
    float  dist_x = localpos.x - pos.x;
    float  dist_y = localpos.y - pos.y;

    // Converts radians to degrees and adds 90. Example: a target straight to the right (dist_x
    // 160, dist_y 0) gives 90.
    float  angle  = 57.29578f * Mathf.Atan2(dist_y, dist_x) + 90f;

    if(bOutside == false) {
      // Inside the area the arrow angle is taken from the area centre (0, 110), not from the
      // clamped point.
      Vector3 centpos = new Vector3( 0.5f * (areaMin.x + areaMax.x), 0.5f*(areaMin.y + areaMax.y), 0 );
      dist_x  = localpos.x - centpos.x;
      dist_y  = localpos.y - centpos.y;

      angle   =  57.29578f * Mathf.Atan2(dist_y, dist_x) + 90f;
    }

    // Each type rotates its own arrow, so transPositionDir needs one entry per enum value, in enum
    // order.
    transPositionDir[(int)dirType].localRotation = Quaternion.Euler(0f,0f, angle);
      
    //アイコンの座標決定
		//ローカルの原点から各キャラクターのローカル座標に向かう線上に表示
    Vector3 distXY = new Vector3(localpos.x - pos.x, localpos.y - pos.y, 0f);	//OpenGL座標の差分
		// The unit vector (0, -1) is turned by the arrow angle. For angle 90 it becomes (1, 0),
		// which points at the target.
		Vector3 localBase = new Vector3(0f, -1.0f, 0f);
    localBase = Quaternion.Euler(0, 0, angle) * localBase;
    // The icon is pulled back only by whatever part of the icon distance the clamp has not already
    // used. Example: localpos (300, 0) clamps to (240, 0), a gap of 60, so iconDist is 100-60=40
    // and the marker ends at (200, 0). A gap of 100 or more gives 0, and the marker stays on the
    // clamp point.
    float iconDist = Mathf.Max(m_fICONDIST - distXY.magnitude, 0f);
    distXY = localBase.normalized * iconDist;
    myTransform.localPosition = pos - distXY;
      
    //強制表示
    if(dirType == eDirType.Player) {
  		// Player markers register with InterfaceManager on every update.
  		InterfaceManager.Get().RegistStatusDirection(this);
    }
        
    // The marker is visible only when the target is outside the area and bAlwaysShow is set.
    // Inside the area it is always hidden.
    bool bDispDirFlag = false;
    if(bOutside == true) {
      if(bAlwaysShow == true) {
        bDispDirFlag = true;
      } else {
        bDispDirFlag = false;
      }
    }

    SetVisibility(bDispDirFlag);
  }


  /// <summary>
  /// Hides by moving z to -10000 and shows by putting z back to fVisibleZ. x and y are left as they
  /// are.
  /// </summary>
  private void SetVisibility(bool bON, float fVisibleZ = 0f) {
    Vector3 pos = base.transform.localPosition;
    if(bON == true) {
      pos.z = fVisibleZ;
    } else {
      pos.z = -10000f;
    }
    base.transform.localPosition = pos;
  }

  public void UpdatePositionByGlobalPos(Vector3 globalPos, bool bAlwaysShow) {
    // Setting the world position first lets localPosition come out in the parent's space. That
    // local point is what UpdatePosition clamps.
    myTransform.position = globalPos;

    UpdatePosition(myTransform.localPosition, bAlwaysShow);
  }


  public Vector3 GetLocalPosition() {
    return myTransform.localPosition;
  }

  public void SetIconSort(int num, int max) {
    Vector3 pos = iconTransform.localPosition;
    // max must be nonzero for this integer modulo. The result is the battle time, in whole
    // seconds, wrapped into 0..max-1.
    int value = (int)BattleManager.Get().GetBattleTime() % max;

    // Each icon's depth rotates over time: z is -10 plus (value-num) mod max. Example: max 4 and
    // time 6 give value 2. Then num 0 gets z -8 and num 3 gets 2-3+4=3, so z -7.
    pos.z = -10f + (num <= value ? value - num : value - num + max);
    iconTransform.localPosition = pos;
  }
}
