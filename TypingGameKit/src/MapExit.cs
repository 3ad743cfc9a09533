/*
 * Flips the enter flag each time this trigger meets a MapEnd-tagged object. It calls EndOfTheMap
 * when the flag becomes true and ReEnterMap when it becomes false.
 */
using UnityEngine;

public class MapExit : MonoBehaviour
{
    public CabinGameManager cabinGameManager;
    
    [SerializeField]
    private bool enter;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("MapEnd"))
        {
            if (enter)
            {
                enter = false;
            }
            else
            {
                enter = true;
            }

            if (enter)
            {
                cabinGameManager.EndOfTheMap();
            }
            else
            {
                cabinGameManager.ReEnterMap();
            }

            // Turns off the marker so it can't trigger again.
            other.gameObject.SetActive(false);
        }
    }
}
