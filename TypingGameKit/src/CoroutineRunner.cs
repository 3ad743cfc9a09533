/*
 * Exposes starting and stopping coroutines on this component through ICoroutineHandler, so other
 * code can run coroutines here.
 */
using UnityEngine;

public class CoroutineRunner : MonoBehaviour, ICoroutineHandler {
    public void StartTheCoroutine(System.Collections.IEnumerator coroutine) {
        StartCoroutine(coroutine);
    }

    public void StopTheCoroutine(System.Collections.IEnumerator coroutine) {
        StopCoroutine(coroutine);
    }
}
