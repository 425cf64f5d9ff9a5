/******************************************************************
 * LinqExtension
 ******************************************************************/
/// LINQ を利用した拡張クラスです。
namespace RENLELIA.System.Extension
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// LINQ 拡張メソッドクラスです。
    public static class LinqExtension
    {
        /********************************************
        * public methods
        ********************************************/
        #region public methods
        /// 要素ごとにアクションを発行します。
        /// ※ UnityEngine では、ForEach が利用できないため、作成しています。
        /// <param name="source">ソース</param>
        /// <param name="action">アクション</param>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            // NULL チェック
            if (source == null) return;

            // A null source is skipped silently, but a null action throws on the first element,
            // and an empty source never calls the action at all.
            foreach (T t in source)
            {
                // Runs in the source's own order and enumerates a lazy query once.
                action.Invoke(t);
            }
        }
        #endregion
    }
}


/******************************************************************
 * MonoBehaviourExtension
 ******************************************************************/
/// <summary> MonoBehaviour クラスの拡張メソッドを格納します。</summary>
namespace RENLELIA.System.Extension
{
    using UnityEngine;
    using global::System.Collections;
    using global::System;

    /// <summary> MonoBehaviourのおユーティリティクラスです。</summary>
    public static class MonoBehaviourExtension
    {
        /********************************************
        * public methods
        ********************************************/
        #region public methods
        /// <summary> FixedUpdate 完了後にアクションを呼び出します。</summary>
        public static void InvokeFixedUpdate(this MonoBehaviour behaviour, Action action)
        {
            // The coroutine runs on the given behaviour, so deactivating its GameObject or
            // destroying it before the wait ends means the action never runs.
            behaviour.StartCoroutine(invokeFixedUpdate(action));
        }

        /// <summary> FixedUpdate 完了後にアクションを呼び出します。</summary>
        static IEnumerator invokeFixedUpdate(Action action)
        {
            // Resumes after the next physics step, so the action runs once, not on every fixed
            // step.
            yield return new WaitForFixedUpdate();
            action.Invoke();
        }

        /// <summary> フレーム終了後にアクションを呼び出します。</summary>
        public static void InvokeEndOfFrame(this MonoBehaviour behaviour, Action action)
        {
            // Same pattern as InvokeFixedUpdate, but it waits for the end of the current frame.
            behaviour.StartCoroutine(invokeEndOfFrame(action));
        }

        /// <summary> フレーム終了後にアクションを呼び出します。</summary>
        static IEnumerator invokeEndOfFrame(Action action)
        {
            // Resumes after the current frame has been rendered, so anything the action changes
            // first shows on the next frame.
            yield return new WaitForEndOfFrame();
            action.Invoke();
        }
        #endregion
    }
}
