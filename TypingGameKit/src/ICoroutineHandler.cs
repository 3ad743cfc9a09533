/*
 * Contract for starting and stopping a coroutine given its IEnumerator.
 */
using System.Collections;

public interface ICoroutineHandler
{
    void StartTheCoroutine(IEnumerator coroutine);
    void StopTheCoroutine(IEnumerator coroutine);
}
