using UnityEngine;

/// <summary>
/// バトル中のボイス(定型文)パネル. 中身は InterfaceManager が扱い、ソケット未接続のときは隠す.
/// </summary>
public class PanelVoice : MonoBehaviour
{
}
