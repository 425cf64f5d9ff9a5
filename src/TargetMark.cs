//--- using宣言 ---------------------------------------
using UnityEngine;

/// <summary>
/// Target marker with a mana cost label. Both are placed from world positions through the GUI
/// camera conversion.
/// </summary>
public class TargetMark : MonoBehaviour {
  public UILabel lblInfo;        //MPの値表示ラベル
  public Transform marker;       //Transform(位置と回転に使う)
  public Transform cost;         //Transform

  private Transform myTransform;

  private void Awake() {
    myTransform = this.transform;
  }

  // Update is called once per frame
  private void Update () {
  }


	//表示非表示
  public void SetActive(bool flag) {
    this.gameObject.SetActive(flag);
  }

	//ターゲットマークの座標、MP表示の座標を変える
  public void SetWorldPosition(Vector3 markerPos, Vector3 costPos) {
    //ターゲットマーカー
    Vector3 pos = CameraManager.Get().WorldToGUI(markerPos);
    pos.z = marker.position.z;
    marker.position = pos;

    //MP表示
    pos = CameraManager.Get().WorldToGUI(costPos);
    // The cost label also takes the marker's z, so both sit on the same depth.
    pos.z = marker.position.z;
    cost.position = pos;
  }

  public void SetLocalPosition(Vector3 pos) {
    myTransform.localPosition = pos;
    // Both children snap back to this object's origin.
    marker.localPosition = Vector3.zero;
    cost.localPosition = Vector3.zero;
  }

	//MP消費量表示
  public void SetCost(int val) {

    // A cost of zero or below hides the cost object, but the label text is still updated. The
    // [0000ff]…[-] is NGUI colour markup.
    cost.gameObject.SetActive(val > 0);

    lblInfo.text = "[0000ff]マナ:" + val.ToString() + "[-]";
  }
}
