/*
 * Exposes the first CpuManager to wake through Get; later instances leave it unchanged, and its
 * other methods do nothing.
 */
using UnityEngine;

public class CpuManager : MonoBehaviour
{
	static CpuManager _inst = null;
	public static CpuManager Get(){ return _inst; }

	void Awake() {
		if( _inst == null ){ _inst = this; }
	}

	void Update() {
	}

	// CPUデータのロード開始
	public void RequestLoadCpu() {
	}
	// バトルの準備
	public void ReadyBattle() {
	}
	// バトル開始
	public void StartBattle() {
	}
	public void ExecSoloMode() {
	}
}
