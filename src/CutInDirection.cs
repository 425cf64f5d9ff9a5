/*
 * Points an arrow from the screen toward a flag that lies outside a central screen box, and tints
 * its background by player number. SetCutInDir maps the flag's world position into the cut-in
 * panel's local space and picks one of eight directions. It leaves the arrow hidden when the flag
 * is inside the box or is null.
 */
using UnityEngine;

public class CutInDirection : MonoBehaviour
{
	public Transform dirArrow;
	public UISprite sprBg;

	void Awake()
	{
	}

	public void Initialize( FlagController flag, int no )
	{
		SetCutInDir(flag);
		SetCutInColor(no);
	}

	void Update()
	{
	}

	public void SetCutInDir( FlagController flag = null )
	{
		//位置取得
		InterfaceManager.eCutInDir cutInDir = InterfaceManager.eCutInDir.None;
		{
			// The arrow starts hidden, so it becomes visible again only when a direction outside
			// the box is found.
			gameObject.SetActive(false);
			dirArrow.localRotation = Quaternion.Euler( 0, 0, 45 * (int)cutInDir );

			//向き取得
			Vector3 pos2d = Vector3.zero;
			if( flag != null )
			{
				//ワールド→UI座標
				Transform markTrans = new GameObject().transform;
				markTrans.parent = InterfaceManager.Get().panelCutIn.transform;
				markTrans.position = CameraManager.Get().WorldToGUI( flag.GetRootTransform().position );
				pos2d = markTrans.localPosition;
				Destroy( markTrans.gameObject );
			}

			// py is the lower-left and ny the upper-right corner of the box. For example, pos2d
			// (400, 0) has x ≥ 320 and y between -280 and 500, so it gives E.
			Vector2 py = new Vector2( -320,-280 );
			Vector2 ny = new Vector2( 320,500 );

			if ( pos2d.x < py.x ) {
				if ( pos2d.y < py.y ) {
					cutInDir = InterfaceManager.eCutInDir.SW;
				} else 		if ( pos2d.y < ny.y ) {
					cutInDir = InterfaceManager.eCutInDir.W;
				} else  {
					cutInDir = InterfaceManager.eCutInDir.NW;
				}
			} else 		if ( pos2d.x < ny.x ) {
				if ( pos2d.y < py.y ) {
					cutInDir = InterfaceManager.eCutInDir.S;
				} else 		if ( ny.y < pos2d.y ) {
					cutInDir = InterfaceManager.eCutInDir.N;
				}
			} else 		if ( pos2d.y < py.y ) {
				cutInDir = InterfaceManager.eCutInDir.SE;
			} else  	if ( pos2d.y < ny.y ) {
				cutInDir = InterfaceManager.eCutInDir.E;
			} else 	{
				cutInDir = InterfaceManager.eCutInDir.NE;
			}

			if( cutInDir != InterfaceManager.eCutInDir.None )
			{
				gameObject.SetActive(true);
				// Each enum step turns the arrow 45 degrees about Z.
				dirArrow.localRotation = Quaternion.Euler( 0, 0, 45 * (int)cutInDir );
			}
		}
	}

	void SetCutInColor( int no )
	{
		sprBg.color = BattleDefine.GetUserColor( eUserColorType.Default, no );
	}
}
