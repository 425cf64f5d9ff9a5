/*
 * Plays a boss appear or warning animation. APPEAR destroys the object once the animation stops;
 * WARNING loops until Dismiss.
 */
using UnityEngine;

public class PanelBossWarning : MonoBehaviour {

	public enum eType {
		APPEAR,
		WARNING
	}

	public UILabel[] skillNameList;

	private Animation myAnim;
	private bool isLoop;

	void Awake() {
		myAnim = this.GetComponent<Animation>();
	}

	public void InitWarning ( eType type, ActiveSkillInfo skill = null ){

		switch (type) {
		case eType.APPEAR:
			myAnim.Play("BattleBossAppear");
			isLoop = false;
			break;

		// WARNING needs a non-null skill; its name goes to every label.
		case eType.WARNING:
			myAnim.Play("BattleBossWarning");
			isLoop = true;
			for(int i = 0;i < skillNameList.Length;i++){
				skillNameList[i].text = skill.name;
			}
			break;

		}
	}

	void Update(){
		if(!isLoop){
			if (!myAnim.isPlaying) {
				Destroy(this.gameObject);
			}
		}
	}

	public void Dismiss () {
		Destroy(this.gameObject);
	}

}
