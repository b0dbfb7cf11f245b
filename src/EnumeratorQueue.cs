using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Coroutine listeners kept per stage; the stages run in the order of their enum values, and the
/// listeners of a stage one after another.
/// </summary>
public class EnumeratorQueue<TKey, TArg> where TKey : struct, IComparable
{
    private readonly SortedDictionary<TKey, Func<TArg, IEnumerator>> stages = new SortedDictionary<TKey, Func<TArg, IEnumerator>>();

    public Func<TArg, IEnumerator> this[TKey stage]
    {
        get {
            Func<TArg, IEnumerator> listeners;
            stages.TryGetValue(stage, out listeners);
            return listeners;
        }
        set { stages[stage] = value; }
    }

    public IEnumerator ProcessQueueCoroutine(MonoBehaviour runner, TArg arg)
    {
        foreach (TKey stage in new List<TKey>(stages.Keys)) {
            yield return runner.StartCoroutine(ProcessStageCoroutine(runner, stage, arg));
        }
    }

    public IEnumerator ProcessStageCoroutine(MonoBehaviour runner, TKey stage, TArg arg)
    {
        return RunEach(runner, this[stage], arg);
    }

    /// <summary>
    /// Runs each listener of a multicast delegate as a coroutine and waits for it to end.
    /// </summary>
    public static IEnumerator RunEach(MonoBehaviour runner, Func<TArg, IEnumerator> listeners, TArg arg)
    {
        if (listeners == null) {
            yield break;
        }
        foreach (Func<TArg, IEnumerator> listener in listeners.GetInvocationList()) {
            yield return runner.StartCoroutine(listener(arg));
        }
    }
}
