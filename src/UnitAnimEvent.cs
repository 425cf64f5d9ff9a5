/*
 * Handlers that take one string parameter and pass the work to the unit's state, the camera, sound
 * or effect managers; none of them are called from inside this class. Parameters are "key=value"
 * pairs separated by ':' and read through Parse. Effect handlers also accept a bare prefab name,
 * and CheckEffectParam can drop the effect on skill or type conditions. Initialize must set the
 * unit first, because most handlers dereference it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitAnimEvent : MonoBehaviour {
	
	//============================================================
	// local.
	//============================================================
	private UnitController myUnit;
	
	//============================================================
	// virtual.
	//============================================================
	void Awake(){
	}
	public void Initialize(UnitController unit){
  		myUnit=unit;
	}
	
	private void ExecAttack(string param)
	{
		float timer=0f;
		// With no "time" key, or a param shorter than three characters, the timer stays 0.
		var work=Parse(param);
		if(work!=null && work.ContainsKey("time")){
			timer=float.Parse(work["time"]);
		}
		
  		myUnit.state.ExecAttack(timer);
	}
	
	private void ExecCamShake(string param){
		float timer=1.0f;
		float scale=1.0f;
		var work=Parse(param);
		if(work!=null){
			if(work.ContainsKey("time")){
				timer=float.Parse(work["time"]);
			}
			if(work.ContainsKey("scale")){
				scale=float.Parse(work["scale"]);
			}
		}
		CameraManager.Get().SetShake(timer,scale);
	}
	private void ExecCamZoom(string param){
		// もし描虞者なら
		if((
			CameraManager.Get().GetCamMode()==CameraManager.eMode.Skill
		)&& (
			CameraManager.Get().GetTargetUnit()==this.myUnit
		)){
			float fov= CameraManager.Get().GetDefaultZoom();
			float time=1f;
			var work=Parse(param);
			if(work!=null){
				if(work.ContainsKey("fov")){
					fov=float.Parse(work["fov"]);
				}
				if(work.ContainsKey("time")){
					time=float.Parse(work["time"]);
				}
				
				// A zero or negative fov falls back to the default zoom.
				if(fov<=0f){
					fov=CameraManager.Get().GetDefaultZoom();
				}
			}
			CameraManager.Get().SetZoom(fov,this.myUnit.myTransform.position,time);
		}
	}
	
	private void ExecSound(string param){
		SoundManager.GetInstance().PlaySE(param);
	}
	private void ExecBossSound(string param){
		if(myUnit.parameter.enemyInfo.IsBoss()){
			SoundManager.GetInstance().PlaySE(param);
		}
	}

	private void ExecEffect(string param){
		string eff=CheckEffectParam(param);
		if(eff==null){
			return;
		}
		// アプラケ.
		if(eff=="BtlEff_skill_rise2_fire_l"){
			return;
		}

		// ライト.
		if(eff=="BtlEff_skill_lightning2_fire"){
			return;
		}
		EffectDesc desc = new EffectDesc ("Effect/Prefabs/"+eff,myUnit);
		EffectManager.Get().Create3DEffect(desc);		
	}
	private void ExecEffectCam(string param){
		string eff=CheckEffectParam(param);
		if(eff==null){
			return;
		}
		EffectDesc desc = new EffectDesc (
			"Effect/Prefabs/" + eff,
			CameraManager.Get().GetCameraPosition()
		);
		// Parenting to the camera transform makes the effect follow the camera.
		desc.parent=CameraManager.Get().GetCameraTransform();
		EffectManager.Get().Create3DEffect(desc);	
	}
	private void ExecEffectY0(string param){
		string eff=CheckEffectParam(param);
		if(eff==null){
			return;
		}

		// スロ〜.
		if(eff=="BtlEff_skill_spiral_n_m"){
			return;
		}
		
		EffectDesc desc = new EffectDesc ("Effect/Prefabs/"+eff,myUnit);
		// Keeps the unit-based position but puts it at height 0; ExecEffectX0 zeroes x instead.
		desc.pos3d.y=0f;
		EffectManager.Get().Create3DEffect(desc);		
	}
	private void ExecEffectX0(string param){
		string eff=CheckEffectParam(param);
		if(eff==null){
			return;
		}

		EffectDesc desc = new EffectDesc ("Effect/Prefabs/"+eff,myUnit);
		desc.pos3d.x=0f;
		EffectManager.Get().Create3DEffect(desc);		
	}
	private string CheckEffectParam(string param){
		string eff=null;
		
		// A param without ':' is taken as the prefab name. Otherwise "eff=" is prepended so the
		// first segment becomes the eff key, for example "Fx:type=A" becomes eff=Fx and type=A.
		if(!param.Contains(":")){
			eff=param;
		} else {
			var work=Parse("eff="+param);
			if(work!=null){
				// エフェクトファイル名.
				eff=work["eff"];

				// キー： スキル.
				if(work.ContainsKey("skill")){
					// スキルがまだ使われていないので実行しない.
					return null;
				}
				 
				// キー:タイプ.
				if(work.ContainsKey("type")){
					// The value must be an exact member name of eUnitEffectType, or Enum.Parse
					// throws; if it does not match the unit's effect, nothing is spawned.
					eUnitEffectType type=(eUnitEffectType)System.Enum.Parse(typeof(eUnitEffectType),work["type"]);
					if(myUnit.parameter.effect!=type){
						return null;
					}
				}
			}
		}
  		return eff;
	}

	private Dictionary<string,string> Parse(string param){
		Dictionary<string,string> work=null;
		// The minimum useful form is "a=b"; shorter input returns null, which callers treat as no
		// parameters.
		if(param!=null && param.Length>=3){
			work=new Dictionary<string, string>();
			
			// complex.
			string[] ps=param.Split(':');
			foreach(string p in ps){
				// eq.
				string[] pr=p.Split('=');
				if(pr.Length>=2){
					// Segments without '=' are skipped, "a=b=c" keeps only a=b, and a repeated key
					// makes Add throw.
					work.Add(pr[0],pr[1]);
				}
			}
		}
  		return work;
	}
}
