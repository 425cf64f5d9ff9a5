/*
 * Sets the start colours of three particle systems from one row of EventDefine.ParticleColor, with
 * the row chosen by the parent object's name.
 */
using UnityEngine;

public class MagicMarkParticle : MonoBehaviour {

	//紋章排出
	//Flash groupの下の
	//start_color
	public ParticleSystem Flash;//エフェクトの外郭
	//Center 
	public ParticleSystem Center;
	//Spark
	public ParticleSystem Spark;//一番下の上昇してくるキラキラ


	void Start () {
		// Names that match no case, including HR, keep the N_HN row.
		EventDefine.eEventRarity index = EventDefine.eEventRarity.N_HN;
		GameObject anker = this.transform.parent.gameObject;

		Color col = Color.white;
		switch(anker.name)
		{
		case "N":
		case "HN":
			index = EventDefine.eEventRarity.N_HN;
			break;
		case "R":
			index = EventDefine.eEventRarity.R;
			break;
		case "SR":
		case "SSR":
			index = EventDefine.eEventRarity.SR_SSR;
			break;
		case "GOD":
			index = EventDefine.eEventRarity.GOD;
			break;
		case "L_GOD":
			index = EventDefine.eEventRarity.L_GOD;
			break;
		}

		// Columns 0, 1 and 2 give the Flash, Center and Spark colours.
		Flash.startColor = EventDefine.ParticleColor[(int)index,0];
		Center.startColor = EventDefine.ParticleColor[(int)index,1];
		Spark.startColor = EventDefine.ParticleColor[(int)index,2];
	}
}
