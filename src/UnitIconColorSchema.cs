/*
 * Holds one widget's enable and disable tints, set only through serialized fields, which
 * UnitIconColorChange uses in place of its shared tints.
 */
using UnityEngine;

public class UnitIconColorSchema : MonoBehaviour
{
	[SerializeField]
	private Color disableColor;

	public Color DisableColor{
		get{
			return disableColor;
		}
		private set{
			disableColor = value;
		}
	}

	[SerializeField]
	private Color enableColor;

	public Color EnableColor{
		get{
			return enableColor;
		}
		private set{
			enableColor = value;
		}
	}
}
