/*
 * Base for the tutorial players. Awake saves and clears the back-button callback, turns on the
 * menu mask and parents the object under TutorialManager. StartPlay creates a DramaManager and
 * plays a drama, and subclasses drive their steps from Update while m_is_playing is set. EndPlay
 * removes the drama and destroys the object, and OnDestroy then puts the saved back-button
 * callback back.
 */
using UnityEngine;


public class TutorialPlayer : MonoBehaviour
{
    private System.Action m_save_back_callback;
    protected bool m_is_playing = false;
    protected TutorialManager.eStep m_tutorial_step;
    protected DramaManager m_drama_manager;

    //--------------------------------------------------

    private void Awake()
    {
        // AddComponent in the subclasses' Create runs Awake immediately, so the callback is saved
        // before any drama starts.
        m_save_back_callback = ApePlugin.ButtonInterface.GetBackBtnCallback();
        ApePlugin.ButtonInterface.SetBackBtnCallback(null);
        Menu.GetInstance().SetEnableMask(true, gameObject);
        gameObject.transform.parent = Singleton<TutorialManager>.GetInstance().transform;
    }

    private void OnDestroy()
    {
        ApePlugin.ButtonInterface.SetBackBtnCallback(m_save_back_callback);
    }

    //--------------------------------------------------

    public bool IsPlaying()
    {
        return m_is_playing;
    }

    protected void StartPlay(int drama_id)
    {
        m_is_playing = true;
        // The mask turned on in Awake is lifted once the drama takes over.
        Menu.GetInstance().SetEnableMask(false, null);
        m_drama_manager = DramaManager.Create();

		m_drama_manager._EnableDebugCmdArr = false;

        m_drama_manager.Play(drama_id);
    }

    protected void EndPlay()
    {
        m_is_playing = false;
        // The static Delete is used here, not the instance stored in m_drama_manager.
        DramaManager.Delete();
        Destroy(gameObject);
    }
}
