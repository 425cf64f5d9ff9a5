/*
 * Moves or flips an effect object to match the facing direction. Start records the initial local
 * position. ReorderZ then does one of two things. It can mirror the main texture of every child
 * ParticleSystem. Otherwise it rotates the recorded position 180 degrees when the facing differs
 * from m_eDefaultState.
 */
using UnityEngine;

public class BulletReorderZ : MonoBehaviour
{
	private Vector3		m_vInitPos = new Vector3();
	private Vector3		m_vInitPosLocal = new Vector3();
	// Use this for initialization
	void Start ()
	{
        m_vInitPosLocal = this.transform.localPosition;
		m_vInitPos = this.transform.position;
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    public enum eDIRDEFAULT {
        LEFT,
        RIGHT
    };
    // Left または Right どちの状態で位置するか
    public eDIRDEFAULT m_eDefaultState;

// 視線ベクトルの向きを判定
// isFlipParticle = パーティクルを反転アニメするかどうか
public void ReorderZ( bool bIsDirNowRight, bool isFlipParticle )
{
    // パーティクルを反転させる場合
    if (isFlipParticle && this.gameObject.GetComponent<ParticleSystem>() != null)
    {
        // This branch is reached only when flipping is requested and this object has its own
        // ParticleSystem; without one, the position branch below runs instead. A left-facing call
        // here changes nothing.
        if (bIsDirNowRight)
        {
            ParticleSystem[] kPSlist = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem kPS in kPSlist)
            {
                // A texture scale of (1, -1) mirrors the main texture vertically.
                kPS.GetComponent<Renderer>().material.SetTextureScale ("_MainTex", new Vector2(1.0f, -1.0f));
            }
        }
    }
    else
    {
        // Bulletの座標を取得して
        Vector3 vTempBulletPos = this.transform.localPosition;
        // Y軸中心で左右入れ替える感じ
        float fAngle = 0;
        // Lで配置するなら
        if( m_eDefaultState == eDIRDEFAULT.LEFT )
        {
            if( bIsDirNowRight == true )
            {
                fAngle = 180.0f;
            }
        }
        // Rで配置するなら
        else if( m_eDefaultState == eDIRDEFAULT.RIGHT )
        {
            if( bIsDirNowRight == false )
            {
                fAngle = 180.0f;
            }
        }

        // A 180-degree turn about the X axis keeps x and negates y and z, so (1, 2, 3) becomes (1,
        // -2, -3); at 0 degrees the initial position comes back unchanged.
        Quaternion kQuataY = Quaternion.AngleAxis( fAngle, Vector3.left );
        // Rotating the position saved in Start, not the current one, keeps repeated calls from
        // piling up, so Start must have run first.
        vTempBulletPos = kQuataY * m_vInitPosLocal;


        this.transform.localPosition = vTempBulletPos;
    }
}
}
