using UnityEngine;

/// <summary>
/// Moves its UI object to the end of its parent's children, so it draws on top of its siblings.
/// </summary>
public class setAsLastSibling : MonoBehaviour
{
    public void LastSibling()
    {
        transform.SetAsLastSibling();
    }
}
