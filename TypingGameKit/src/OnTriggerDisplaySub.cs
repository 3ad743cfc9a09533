/*
 * Shows a localized subtitle when the chosen object enters this trigger.
 */
using UnityEngine;

public class OnTriggerDisplaySub : MonoBehaviour
{
    [SerializeField] private string subKey = "OutOfZonePizzeria";
    public GameObject enterGameObject;
    public bool onlyOnce;

    /// <summary>
    /// Blocks repeat subtitles until the object exits. When onlyOnce is set it is never cleared, so
    /// the subtitle shows at most once.
    /// </summary>
    private bool entered;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == enterGameObject)
        {
            if (!entered)
            {
                entered = true;
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", subKey), 5f);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject == enterGameObject)
        {
            if (entered)
            {
                // When onlyOnce is set, leaving does not re-arm the trigger, so later entries show
                // nothing.
                if (!onlyOnce)
                {
                    entered = false;
                }
            }
        }
    }
}
