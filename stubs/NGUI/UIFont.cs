// Stand-in for NGUI: UIFont, a font asset holding its BMFont glyph table.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[HideInInspector][SerializeField] BMFont mFont = new BMFont();

	public BMFont bmFont { get { return mFont; } }
}
