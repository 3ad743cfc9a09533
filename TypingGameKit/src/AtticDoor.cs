using UnityEngine;

/// <summary>
/// The attic hatch. Its trigger sits on top of the stool spot, so the player counts as standing on
/// the stool only once SetStool has placed it there.
/// </summary>
public class AtticDoor : MonoBehaviour
{
    [SerializeField] private GameObject playerGameObject;

    public bool stoolSet;
    public bool playerOnStool;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == playerGameObject && stoolSet)
        {
            playerOnStool = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == playerGameObject)
        {
            playerOnStool = false;
        }
    }
}
