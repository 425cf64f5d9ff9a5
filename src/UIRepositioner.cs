using UnityEngine;
using System.Collections.Generic;
using System.Linq;


// レイアウト調整用ロジック
// 指定座標に間隔を空けて配置します
public class UIRepositioner : MonoBehaviour
{
    // 基準となる始点と終点を設定する
    [SerializeField]
    private Vector3 terminalFrom;
    [SerializeField]
    private Vector3 terminalTo;

    
    /// 配置処理
    public void Reposition()
    {
        // 子の並び順で配置される
        var childList = transform.Cast<Transform>().Where(child => child.gameObject.activeSelf);
        // Nothing is placed when every child is inactive.
        if (childList.Count() <= 0)
        {
            return;
        }
        // 配置座標がアクティブのないゲームオブジェクトの数だけ中心からシフトする
        float hideCount = (transform.childCount - childList.Count()) / 2f;

        // Pitch divides the span by all children, visible or not, so spacing stays fixed; with
        // only one child the divisor is kept at one.
        Vector3 pitch = (terminalTo - terminalFrom) / Mathf.Max(1, transform.childCount - 1);
        
        List<Vector3> posList = new List<Vector3>();
        for ( int i = 0;i < childList.Count(); ++i)
        {
            childList.ElementAt(i).localPosition = terminalFrom + ( i + hideCount ) * pitch;
        }
    }
}
