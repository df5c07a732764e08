/*
 * Lets any code start or stop coroutines through static calls that run them on the
 * CoroutineManager instance registered in Awake; before any instance has awoken, Start returns
 * null and Stop does nothing.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// <para>コルーチンを行うクラス</para>
/// 静的にインスタンス生成して、
/// コルーチンを始めたい時は CoroutineManager.Start
/// 停止したい時は CoroutineManager.Stop を呼ぶ
/// </summary>
public class CoroutineManager : MonoBehaviour{
    private static CoroutineManager Instance = null;

    private void Awake() {
        // A later Awake overwrites the reference, so the newest instance hosts new coroutines.
        Instance = this;
    }

    // コルーチン補助
    // 静的にインスタンスを生成して動かす

    public static Coroutine Start(IEnumerator iEnumerator) {
        if (Instance != null) {
            return Instance._Start(iEnumerator);
        }

        return null;
    }

    private Coroutine _Start(IEnumerator iEnumerator) {
        return StartCoroutine(iEnumerator);
    }

    public static void Stop(Coroutine coroutine) {
        if (Instance != null) {
            Instance._Stop(coroutine);
        }
    }

    private void _Stop(Coroutine coroutine) {
        StopCoroutine(coroutine);
    }
}
