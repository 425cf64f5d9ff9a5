// Stand-in for NGUI: UITexture, a widget showing a whole texture; keeps mainTexture and makes its material on demand.
using UnityEngine;

public class UITexture : UIWidget
{
	/// <summary>
	/// Without a material of its own, one is made (showing the texture) when first asked for.
	/// </summary>
	public override Material material
	{
		get
		{
			if (mMat == null)
			{
				mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
				mMat.mainTexture = mTex;
			}
			return mMat;
		}
		set { mMat = value; }
	}

	/// <summary>
	/// The texture takes its pixel size.
	/// </summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex == null) return;
		Vector3 scale = cachedTransform.localScale;
		scale.x = tex.width;
		scale.y = tex.height;
		scale.z = 1f;
		cachedTransform.localScale = scale;
	}
}
