// Stand-in for NGUI: UIRoot, the top of a UI hierarchy; keeps its virtual screen height.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
