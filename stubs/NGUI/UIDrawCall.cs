// Stand-in for NGUI: UIDrawCall, here only its clipping kinds (nothing is drawn).
using UnityEngine;

public class UIDrawCall : MonoBehaviour
{
	public enum Clipping
	{
		None,
		SoftClip,
	}
}
