/*
 * Shows a numbered badge on a unit icon. A positive number turns the badge on with that number,
 * and zero or below hides it. Awake clears the badge, and UnSelect and setState return early when
 * m_Number is not assigned.
 */
using UnityEngine;

//選択することで数字が増えるやつ。主にアシストに使ってる

public class UnitSelectIconController : MonoBehaviour {
	/// <summary>
	/// 0 means not selected; only numbers above it show the badge.
	/// </summary>
	public const  int UNSELECT_NUM = 0;
	public GameObject




		m_Number;
	public UILabel m_NumberText;
	public UIButtonMessage m_MergeSelectIcon;
	private int m_SelectNumber;

	// Use this for initialization
	void Awake () {
		UnSelect();
	}
	public void UnSelect(){
		if(m_Number == null)return;
		m_SelectNumber = UNSELECT_NUM;
		m_Number.SetActive(false);
	}
	
	public void setState(int number){
		if(m_Number == null)return;
		if( DLEF.Verbose ) Debug.Log( "UnitSelectIconController : " + m_SelectNumber + "     " + number );
		m_SelectNumber = number;
		if(number > UNSELECT_NUM){
			m_Number.SetActive(true);
			m_NumberText.text = number.ToString();
		}else{
			m_Number.SetActive(false);
		}
	}
	
	public void setSelectState(int selectNumber, int selectMaxNumber){
		bool bl = false;
		if(selectNumber == selectMaxNumber){
			bl = (m_SelectNumber > UNSELECT_NUM)?true:false;
		}else{
			bl = (m_SelectNumber > UNSELECT_NUM)?false:true;
		}
	}

}
