/*
 * Runs packet parsing and send formatting as a queue of tasks: Work computes results and Update
 * delivers them. Set, SetForParseCmd and SetForSendFormat enqueue under m_lock_obj. Work only
 * peeks at the head, fills m_parse_data and marks m_status; Update invokes the head's callback and
 * dequeues it once its status is non-zero. Because neither side looks past the head, tasks finish
 * and report strictly in the order they were queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Threading;
using MsgPack;
using MiniJSON;

public class PacketDataThread : WorkerThread
{
    private enum eParseType
    {
        Cmd,
        Data,
        Send,
    }
    
    private class Task
    {
        public Type m_obj_type;
        public object m_raw_data;
        public object m_parse_data;
        public PacketParseEndCallback m_callback;
        /// <summary>
        /// 0 means pending, 1 finished and -1 failed; Work skips a head whose status is already
        /// set, and Update waits for a non-zero one.
        /// </summary>
        public int m_status = 0;
        /// <summary>
        /// Encryption key handed to CmdParse and SendFormat for Cmd and Send tasks.
        /// </summary>
        public string m_key = null;
        public eParseType m_parse_type = eParseType.Data;
    }
    
    /// <summary>
    /// Shared by the enqueuing methods, Work and Update; only the head is ever read or removed.
    /// </summary>
    private Queue< Task > m_task_list = new Queue< Task >();
    
    public PacketDataThread() : base()
    {}
    
    private void Awake()
    {
        name = GetType().ToString();
    }
    
    public void Set( Type obj_type, object data, PacketParseEndCallback callback )
    {   
        Task task = new Task();
        task.m_obj_type = obj_type;
        task.m_raw_data = data;
        task.m_callback = callback;
        task.m_parse_type = eParseType.Data;
        
        lock( m_lock_obj )
        {
            m_task_list.Enqueue( task );
        }
    }
    
    public void SetForParseCmd( object data, string key, PacketParseEndCallback callback )
    {   
        Task task = new Task();
        task.m_raw_data = data;
        task.m_callback = callback;
        task.m_parse_type = eParseType.Cmd;
        task.m_key = key;

        lock( m_lock_obj )
        {
            m_task_list.Enqueue( task );
        }
    }
    
    public void SetForSendFormat( object data, string key, PacketParseEndCallback callback )
    {   
        Task task = new Task();
        task.m_raw_data = data;
        task.m_callback = callback;
        task.m_parse_type = eParseType.Send;
        task.m_key = key;
        
        lock( m_lock_obj )
        {
            m_task_list.Enqueue( task );
        }
    }

    protected override void Work()
    {
        while( m_state == eState.Playing )
        {
            // The sleep runs before every poll, so even an already queued task waits one sleep
            // before it is handled.
            ThreadSleep( 16 );
            
            Task task = null;
            
            lock( m_lock_obj )
            {   
                if( m_task_list.Count > 0 )
                    task = m_task_list.Peek();
            }
            
            if( task == null )
                continue;
            
            // A finished head stays queued until Update removes it, so Work must not process it a
            // second time.
            if( task.m_status != 0 )
                continue;
            
            if( task.m_parse_type == eParseType.Data )
            {
                try
                {
                    if( NetworkConfig.SocketUseMessagePack == false )
                    {
                        // Mirrors PacketDataParser.Parse, but a failure changes the thread state
                        // instead of returning null, and m_status then stays 0.
                        task.m_parse_data = Activator.CreateInstance( task.m_obj_type );
                        Json.ToObject( task.m_parse_data, task.m_raw_data );
                    }
                    else
                    {
                        ObjectPacker pack = new ObjectPacker();
                        task.m_parse_data = pack.Unpack( task.m_obj_type, task.m_raw_data as byte[] );
                    }
                    task.m_status = 1;
                }
                catch( ThreadAbortException )
                {
                    m_state = eState.Abort;
                }
                catch( Exception )
                {
                    m_state = eState.Exception;
                }
            }
            else
            if( task.m_parse_type == eParseType.Cmd )
            {
                SocketResponse response = new SocketResponse();
                string din_data = task.m_raw_data as string;
                // The new SocketResponse is replaced by CmdParse's result; the raw text is
                // attached here because CmdParse does not set it.
                response = PacketDataParser.CmdParse( task.m_raw_data, task.m_key );
                if( response != null )
                {
                    response.m_original_data = din_data;
                    task.m_parse_data = response;
                    task.m_status = 1;
                }
                else
                {
                    // A failed command parse leaves the thread in Exception, which Update turns
                    // into End without calling back.
                    m_state = eState.Exception;
                    task.m_status = -1;
                }
            }
            else
            if( task.m_parse_type == eParseType.Send )
            {
                PacketBase packet = task.m_raw_data as PacketBase;
                // The result is the Base64 string that GetSendData's callback casts back to
                // string.
                task.m_parse_data = PacketDataParser.SendFormat( packet, task.m_key );
                task.m_status = 1;
            }
        }
    }
    
    private void Update()
    {
        if( m_state == eState.Playing )
        {
            if( m_task_list.Count > 0 )
            {
                Task task = m_task_list.Peek();
                // Callbacks run here instead of in Work, and the entry leaves the queue only after
                // its callback returns.
                if( task.m_status != 0 )
                {
                    if( task.m_callback != null )
                        task.m_callback( task.m_parse_data );
                    
                    lock( m_lock_obj )
                    {
                        m_task_list.Dequeue();
                    }
                }
            }
        }
        else
        if( m_state == eState.Exception || m_state == eState.Abort )
        {
            // After Exception or Abort the state moves to End, and tasks still queued get no
            // callback.
            m_state = eState.End;
        }
    }
}
