/*
 * Runs a small state machine over named states, each an Elem holding optional run, init and end
 * callbacks. States are registered with Add, SetState switches between them by name, and Update
 * calls the current state's run callback. Update does nothing before the first SetState. A switch
 * runs the old state's end callback, records the old name and then runs the new state's init
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステートと関数を紐づける(簡単なステートマシーンみたいなやつ)
/// </summary>
public class StateFuncs
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public StateFuncs()
    {
        _elemList = new List<Elem>();
    }

    /// <summary>
    /// 現在のステートの名前を返す
    /// </summary>
    public string GetCurrentStateName()
    {
        if (_curStateFuncElem != null)
            return _curStateFuncElem._stateName;
        return null;
    }

    /// <summary>
    /// 一つ前に選択していたステートの名前を返す
    /// </summary>
    public string GetOldStateName()
    {
        return _oldStateName;
    }

    /// <summary>
    /// 毎フレーム更新処理
    /// </summary>
    public void Update()
    {
        if (_curStateFuncElem != null && _curStateFuncElem._funcRun != null)
            _curStateFuncElem._funcRun();
        return;
    }

    /// <summary>
    /// ステートと処理のセットを追加する
    /// </summary>
	public void Add(Elem elem)
	{
		if (elem == null)
			return;
		// Duplicate names are kept, but SetState's Find picks the first one registered.
		_elemList.Add(elem);
	}

    /// <summary>
    /// どの処理中にするか？
    /// </summary>
    public void SetState(string stateName)
    {
        // 引数チェック
        if(stateName == null)
        {
            Debug.LogWarning("stateName is NULL!!!");
            return;
        }

        // 見つからなかったら、エラーメッセージだして終わる
        var elem = _elemList.Find(p => p._stateName == stateName);
        // A null or unknown name leaves the current state untouched and runs no callbacks.
        if (elem == null)
        {
            Debug.LogWarning("state " + stateName + " can't be found!");
            return;
        }

        // 終了処理呼んでおく
        if (_curStateFuncElem != null && _curStateFuncElem._funcEnd != null)
            _curStateFuncElem._funcEnd();

        // Setting the state that is already current still runs its end and init callbacks and
        // records it as the old state.
        if (_curStateFuncElem != null)
            _oldStateName = _curStateFuncElem._stateName;

        _curStateFuncElem = elem;

        // 初期化処理呼ぶ
        if (_curStateFuncElem._funcInit != null)
            _curStateFuncElem._funcInit();
    }

    /// <summary>
    /// ステートマシーンに登録する情報
    /// </summary>
    public class Elem
    {
        /// <summary>
        /// ステート名
        /// </summary>
        public string _stateName { get; private set; }

        /// <summary>
        /// ランの処理
        /// </summary>
        public Action _funcRun { get; private set; }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public Action _funcInit { get; private set; }

        /// <summary>
        /// 終了処理
        /// </summary>
        public Action _funcEnd { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Elem(string sz, Action run = null, Action init = null, Action end = null)
        {
            _stateName = sz;
            _funcRun = run;
            _funcInit = init;
            _funcEnd = end;
            return;
        }
    }

    List<Elem> _elemList;
    Elem _curStateFuncElem;
    string _oldStateName;
}
