using System.Collections;
using UnityEngine;

public class Holdable : MonoBehaviour
{
    internal virtual void Start() { }

    public virtual void SetForUse() { }

    public virtual void GoToPosition(Transform parentTransform) { }

    public virtual void Throw(Transform throwDirection, float throwSpeed = 200) { }
}
