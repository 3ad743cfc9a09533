using System;
using UnityEngine;

/// <summary>
/// Sits on Mike next to his Animator: the kitchen clips' animation events call its methods, which
/// pass them on to whoever listens.
/// </summary>
public class MikeKitchenAnimationEvents : MonoBehaviour
{
    public Action OnTapClose;

    /// <summary>
    /// Animation event of the tap-closing clip.
    /// </summary>
    public void TapClose()
    {
        OnTapClose?.Invoke();
    }
}
