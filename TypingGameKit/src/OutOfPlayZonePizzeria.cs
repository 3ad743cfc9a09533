/*
 * Shows an out-of-zone subtitle when enterGameObject enters this trigger. The entered flag blocks
 * repeats until it leaves, and with onlyOnce set the flag never clears, so the message appears
 * once.
 */
using UnityEngine;

public class OutOfPlayZonePizzeria : MonoBehaviour
{
    public GameObject enterGameObject;
    public bool onlyOnce;
    private bool entered;

    private void OnTriggerEnter(Collider other)
    {
        if ((other.gameObject == enterGameObject) && (!entered))
        {
            entered = true;
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "OutOfZonePizzeria"), 5.0f);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == enterGameObject)
        {
            if (entered && !onlyOnce) { entered = false; }
        }
    }
}
