/*
 * Receivers for animation events on the goal scene, called by name to move the camera, spawn
 * effects, set fog, drive the two character Animation components and play sounds. Effect events
 * take "name" or "name,x,y,z", where the numbers give an offset from the anchor position. In a
 * mock battle, one sound event also schedules three placed voice lines through Invoke with random
 * delays.
 */
using UnityEngine;

public class GoalAnimEvent : MonoBehaviour {

	/// <summary>
	/// Set in the inspector; these serve both as motion targets and as anchors for the camera and
	/// effects.
	/// </summary>
	public Animation animHermes;
	public Animation animAreece;

	Transform myTransform;

	void Awake() {
		myTransform = transform;
	}

	// カメラ操作.
	void AnimEvent_CamZoomOut() {
		CameraManager.Get().SetZoomMax(1.0f, CameraManager.eZoomType.SlowStart);
	}
	void AnimEvent_CamZoomIn() {
		CameraManager zoomCamera = CameraManager.Get();
		// Zoom-in targets orthoYGoal, while the Move events use orthoYDefCnst; every camera event
		// eases in over 1 second.
		zoomCamera.SetZoom(zoomCamera.orthoYGoal, myTransform.position, 1.0f, CameraManager.eZoomType.SlowStart, true);
	}
	void AnimEvent_CamMoveGoal() {
		CameraManager zoomCamera = CameraManager.Get();
		zoomCamera.SetZoom(zoomCamera.orthoYDefCnst, myTransform.position, 1.0f, CameraManager.eZoomType.SlowStart, true);
	}
	void AnimEvent_CamMoveHermes() {
		CameraManager zoomCamera = CameraManager.Get();
		zoomCamera.SetZoom(zoomCamera.orthoYDefCnst, animHermes.transform.position, 1.0f, CameraManager.eZoomType.SlowStart, true);
	}
	void AnimEvent_CamMoveAreece() {
		CameraManager zoomCamera = CameraManager.Get();
		zoomCamera.SetZoom(zoomCamera.orthoYDefCnst, animAreece.transform.position, 1.0f, CameraManager.eZoomType.SlowStart, true);
	}

	// エフェクト再生.
	void AnimEvent_EffectPlay(string effectName) {
		EffectDesc effectDesc = this.ParseEffectParam(effectName);
		// The parsed position is an offset, so "Foo,0,1,0" spawns the effect one unit above the
		// goal.
		effectDesc.pos3d += myTransform.position;
		EffectManager.Get().Create3DEffect(effectDesc);
	}
	void AnimEvent_EffectPlayAreece(string effectName) {
		EffectDesc effectDesc = this.ParseEffectParam(effectName);
		effectDesc.pos3d += animAreece.transform.position;
		EffectManager.Get().Create3DEffect(effectDesc);
	}
	void AnimEvent_EffectPlayHermes(string effectName) {
		EffectDesc effectDesc = this.ParseEffectParam(effectName);
		effectDesc.pos3d += animHermes.transform.position;
		EffectManager.Get().Create3DEffect(effectDesc);
	}

	// フィールド特殊エフェクト.
	void AnimEvent_FieldEffectPlay(string effectName) {
		StageManager.Get().StartFieldEffect(effectName);
	}

	void AnimEvent_FieldEffectStop() {
		StageManager.Get().FinishFieldEffect();
	}

	void AnimEvent_FieldFog(string param) {
		// Expects two comma-separated numbers, so "0.5,0.8" requests Fog 0.5 and FogBack 0.8.
		string[] paramArray = param.Split(',');
		float fogVal = float.Parse(paramArray[0]);
		float backfogVal = float.Parse(paramArray[1]);
		
		StageManager.Get().ReqFade(StageManager.eFadeType.Fog, fogVal);
		StageManager.Get().ReqFade(StageManager.eFadeType.FogBack, backfogVal);
	}

	// モーション再生.
	void AnimEvent_AreecePlay(string motName) {
		animAreece.CrossFade(motName);
	}
	public void AnimEvent_HermesPlay(string motName) {
		animHermes.CrossFade(motName);
	}

	// サウンド.
	public void AnimEvent_SoundPlay(string soundName) {

		// The extra voices are scheduled only in a mock battle for this one sound name, and the
		// requested sound plays in every case.
		if( FieldComm.isMockBattle() && soundName == "demo_hermes_in" ){

			// デモ音声.
			Invoke( "callPlaceVoice_2", GetVoiceRndTime() );
			Invoke( "callPlaceVoice_3", GetVoiceRndTime() );
			Invoke( "callPlaceVoice_4", GetVoiceRndTime() );
		}

		// サウンド.
		Singleton<SoundManager>.GetInstance().PlaySE(soundName);
	}

	float GetVoiceRndTime() {
		// ランダムに遅延.
		return Mathf.Pow( Random.value, 1.5f ) * 3.0f;
	}
	/// <summary>
	/// Invoke calls by name without arguments, hence one wrapper per voice id.
	/// </summary>
	void callPlaceVoice_2() { callPlaceVoice(2); }
	void callPlaceVoice_3() { callPlaceVoice(3); }
	void callPlaceVoice_4() { callPlaceVoice(4); }
	void callPlaceVoice(int id) {

		Debug.Log( "callPlaceVoice:"+id );

		// Places the voice 1 unit above the goal at a fixed depth of -120.
		Vector3 pos = new Vector3( this.myTransform.position.x, this.myTransform.position.y + 1.0f, -120.0f ); // 奥から.
		// Adds an x offset in [-2,2] and a y offset in [0,1].
		Vector3 rand = new Vector3( ( Random.value - 0.5f ) * 4.0f, Random.value * 1.0f, 0.0f ); // ランダム位置.
		InterfaceManager.Get().SetPlaceVoice( id, "yorosiku", pos + rand );
	}

	EffectDesc ParseEffectParam(string param) {
		// With commas, word[0] is the prefab name and words 1 to 3 are x, y and z; a component
		// TryParse cannot read is left at 0.
		if( param.IndexOf(",") >= 0 ) {
			Vector3 pos = Vector3.zero;
			string[] word = param.Split(',');
			float.TryParse( word[1], out pos.x );
			float.TryParse( word[2], out pos.y );
			float.TryParse( word[3], out pos.z );
			return new EffectDesc("Effect/Prefabs/"+word[0], pos);
		}else {
			return new EffectDesc("Effect/Prefabs/"+param, Vector3.zero);
		}
	}
}
