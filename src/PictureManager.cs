/*
 * Manages a list of picture controllers by index. Create builds a GameObject on the Front2D layer
 * with a UIPanel, Init sizes the list and clears the animation cache, and Add registers
 * controllers so that an index is the position in Add order. The show, hide, flip, animation and
 * move calls find their controller through GetCtr, which logs a warning and returns null for an
 * out-of-range or empty slot. Show swaps the texture only when the controller's player id changes,
 * and each animation clip is loaded once per name and then cached.
 */
using UnityEngine;
using System.Collections.Generic;
public class PictureManager : MonoBehaviour {

    private List<PictureController> m_PicCtrList;

    private Dictionary<string, AnimationClip> m_AnimClipHash;
    public static PictureManager Create()
    {
        GameObject obj = new GameObject("PictureManager");
        obj.layer = LayerMask.NameToLayer("Front2D");
        obj.AddComponent<UIPanel>();
        PictureManager ret = obj.AddComponent<PictureManager>();

        return ret;
    }

    /// <summary>
    /// Only Show reads this, through the private getter, so it must be set before Show is called
    /// with a new player id.
    /// </summary>
    public DramaResourceManager _ResMgr { private get; set; }

    /// <summary>
    /// Init must run first, because the list stays null until then and this loop would throw.
    /// </summary>
    public bool IsMovingAny()
    {
        foreach (PictureController ctr in m_PicCtrList)
        {
            if (ctr._IsMoving) return true;
        }
        return false;
    }
	
	/// <summary>
	/// nPicTotal only presizes the list; the count grows with each Add.
	/// </summary>
	public void Init(int nPicTotal)
    {
        m_PicCtrList = new List<PictureController>(nPicTotal);
        m_AnimClipHash = new Dictionary<string, AnimationClip>();
    }

    public void Add(PictureController p)
    {
        m_PicCtrList.Add(p);
    }

    public void Show(int idx,int x, int y, int z,int playerMstID,float scale)
    {
        PictureController ctr = GetCtr(idx);
        if (ctr == null) return;

        if (ctr._ResPlayerMstID != playerMstID)
        {
            Texture tex = _ResMgr.GetTexture(playerMstID);
            ctr.SetUITexture(tex);
        }

        ctr.Show(x, y, z, scale);
    }
    public void Hide(int idx)
    {
        PictureController ctr = GetCtr(idx);
        if (ctr != null) ctr.Hide();
    }
    public void Flip(int idx,bool b)
    {
        PictureController ctr = GetCtr(idx);
        if (ctr == null) return;

        ctr.Flip(b);
    }

    public void PlayAnim(int idx, string szACName)
    {
        AnimationClip ac = null;
        // A clip is loaded on first use and stays cached, but a failed load is not cached, so the
        // load is tried again on every call with that name.
        if (m_AnimClipHash.ContainsKey(szACName))
        {
            ac = m_AnimClipHash[szACName];
        }
        else
        {
            Object obj = WidgetUtil.Res.Load("2D/Animation/" + szACName);
            if (obj != null)
            {
                ac = (AnimationClip)obj;
                m_AnimClipHash.Add(szACName, ac);
            }
        }

        if (ac == null) return;

        PictureController ctr = GetCtr(idx);
        if (ctr == null) return;

        ctr.PlayAnim(ac);
    }

    public void Move(int idx, int dstx, int dsty, int dstz,float duration,UITweener.Method e)
    {
        PictureController ctr = GetCtr(idx);
        if (ctr == null) return;

        ctr.Move(dstx, dsty, dstz, duration, e);
    }


    //---------
    private PictureController GetCtr(int idx )
    {
        // Valid indices run from 0 to Count - 1; with 3 controllers, idx 3 or -1 logs a warning
        // and returns null.
        if (idx < 0 || m_PicCtrList.Count <= idx)
        {
            Debug.LogWarning("Invlaid idx=" + idx);
            return null;
        }

        PictureController ctr = m_PicCtrList[idx];

        if (ctr == null)
        {
            Debug.LogWarning("PicCtr is null idx=" + idx);
        }

        return ctr;
    }
}
