/*
 * Runs one short tutorial drama picked by a tutorial bit. Update first sends
 * "user/update_first_tutorial" for that bit. On success it stores the returned bits and starts the
 * drama mapped to the bit, then waits for the drama to end and deletes it. GetState reports Play
 * once the drama starts and End once the sequence finishes. Calling End destroys the player's
 * GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniTutorialPlayer : TutorialPlayer {

    public enum eState{
        Init,
        Play,
        End,
        NetError,
    }

    private enum eSeq{
        Init,
        WaitInit,
        WaitEndDrama,
        WaitEnd,
        End,
    }
    
    /// <summary>
    /// Only Menu, Shop and Ex have drama ids; for any other bit, the lookup in WaitInit throws
    /// KeyNotFoundException after a successful response.
    /// </summary>
    private static Dictionary<TutorialManager.eFirstTutorialBit,int> m_minituto_drama_id_list = new Dictionary<TutorialManager.eFirstTutorialBit,int>()
    {
        {TutorialManager.eFirstTutorialBit.Menu,1002},
        {TutorialManager.eFirstTutorialBit.Shop,1001},
        {TutorialManager.eFirstTutorialBit.Ex,1004},
    };

    private TutorialManager.eFirstTutorialBit m_bit;
    private eSeq m_seq = eSeq.Init;
    private HttpUpdateFirstTutorialRes m_response = null;
    private eState m_state = eState.Init;
   
    public static MiniTutorialPlayer Create(TutorialManager.eFirstTutorialBit bit ){
        
        GameObject go = new GameObject();

        MiniTutorialPlayer player = go.AddComponent<MiniTutorialPlayer>();
        player.m_bit = bit;
        player.m_state = eState.Init;
        player.m_seq = eSeq.Init;
        // The player counts as playing from creation, before the request is even sent;
        // WaitEndDrama clears the flag.
        player.m_is_playing = true;

        return player;
    }

    public eState GetState()
    {
        return m_state;
    }
    
    public void InvokeTrigger()
    {
        m_drama_manager.InvokeTrigger(m_drama_manager._WaitTriggerID);
    }

    public bool _IsWaitTrigger()
    {
        return m_drama_manager._IsWaitTrigger;
    }

    public void End(){
        Debug.Log("End mini tutorial");
        Object.Destroy(this.gameObject);
    }

    private void Update()
    {

        switch( m_seq )
        {
        case eSeq.Init:

            TutorialManager tutorial = Singleton<TutorialManager>.GetInstance();
            HttpUpdateFirstTutorialReq req = tutorial.CreateUpdateFirstTutorialRequestParam( m_bit );
            m_response = null;
            WebAPIRequest.Request<HttpUpdateFirstTutorialRes>("user/update_first_tutorial",req,(response)=>{
                m_response = response as HttpUpdateFirstTutorialRes;
            });
            m_seq = eSeq.WaitInit;
            
            break;

        case eSeq.WaitInit:

            // The response callback fills m_response asynchronously, so null means the request is
            // still pending, and the check repeats next frame.
            if( m_response==null )
            {
                break;
            }
            
            if( m_response.IsOk() ){
                DataManager.user.first_tutorial_bits = m_response.first_tutorial_bits;
                
                StartPlay(m_minituto_drama_id_list[ m_bit ] );
                m_seq = eSeq.WaitEndDrama;
                m_state = eState.Play;

            }else{

                WebAPIResultHandle.Handle(m_response,(res)=>{
                    m_seq = eSeq.End;
                    m_state = eState.NetError;
                });
                // WaitEnd does nothing; the sequence stays there until the error handler's
                // callback moves it to End.
                m_seq = eSeq.WaitEnd;
            }

            break;
       

        case eSeq.WaitEndDrama:

            if( m_drama_manager._IsEnd )
            {
                DramaManager.Delete();
                m_seq = eSeq.End;
                m_is_playing = false;
            }

            break;

        case eSeq.WaitEnd:


            break;

        case eSeq.End:

            m_state = eState.End;

            break;
        }
    }

}
