/*
 * Holds the serialized exchange button that onUnitSelect enables or disables.
 */
using UnityEngine;

public partial class UnitExchangeSceneController : MonoBehaviour
{

	[SerializeField]
	private UIButton m_exchangeBtn;
}
