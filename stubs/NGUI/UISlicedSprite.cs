// Stand-in for NGUI: UISlicedSprite, the legacy sliced sprite (a UISprite that reports Sliced).
using UnityEngine;

public class UISlicedSprite : UISprite
{
	public override UISprite.Type type { get { return UISprite.Type.Sliced; } }
}
