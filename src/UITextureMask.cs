/*
 * Draws a UITexture that also passes a mask texture and its offset to the material's _MaskTex
 * slot, once at start and again whenever either property is set.
 */
using UnityEngine;

/// <summary>
/// マスク絵表示　「UITexture」をもとに作成
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/TextureMask")]
public class UITextureMask : UITexture
{

	[HideInInspector][SerializeField] private Texture mMaskTexture;
	public Texture maskTexture { get { return mMaskTexture; } set { mMaskTexture = value; mMat.SetTexture("_MaskTex", mMaskTexture); } }
	
    [HideInInspector][SerializeField] private Vector2       mMaskTexOffset;
    public Vector2      maskTexOffset { get { return mMaskTexOffset; } set { mMaskTexOffset = value; mMat.SetTextureOffset("_MaskTex", mMaskTexOffset); } }

	protected override void OnStart()
	{
		base.OnStart();
		material.SetTexture("_MaskTex", mMaskTexture);
        material.SetTextureOffset("_MaskTex", mMaskTexOffset);
	}
}
