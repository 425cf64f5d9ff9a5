/*
 * Toggles a loading texture; Awake renames the object to its type and hides it.
 */
using UnityEngine;

public class Loading :MonoBehaviour
{
	public UITexture m_loading;

	void Awake()
	{
		gameObject.name = GetType().ToString();
		SetDisp(false);
	}

	public void SetDisp(bool b_disp)
	{
		m_loading.gameObject.SetActive(b_disp);
	}
}
