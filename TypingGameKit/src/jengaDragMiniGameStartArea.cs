using UnityEngine;

public class JengaDragMiniGameStartArea : MonoBehaviour
{
    [SerializeField] private JengaDragMiniGameCursor cursor;

    /// <summary>
    /// OnMouseDown is called when the user has pressed the mouse button while
    /// over the Collider.
    /// </summary>
    void OnMouseDown()
    {
        Debug.Log("Mouse Down");
        cursor.gameObject.SetActive(true);
        cursor.OnMouseClicked(transform.position);
    }
}
