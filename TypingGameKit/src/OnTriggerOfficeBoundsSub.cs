/*
 * When enterGameObject enters the trigger, shows one five-second subtitle from the ep5_subs table
 * that points the player to the next office task. A non-empty specificDialogueKey always takes
 * priority. Otherwise, the tableManager's coffeeDone, usedRestroom and phone-ringing state pick
 * the line, checked in that order. The entered flag blocks repeats until the object exits, and
 * with onlyOnce it is never cleared.
 */
using UnityEngine;

public class OnTriggerOfficeBoundsSub : MonoBehaviour
{
    public GameObject enterGameObject;
    public bool onlyOnce;
    bool entered;
    public TableManager tableManager;
    [SerializeField] string specificDialogueKey = "";

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == enterGameObject && !entered)
        {
            entered = true;
            // A set key overrides every task check and returns early.
            if(specificDialogueKey != "")
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", specificDialogueKey), 5f);
                return;
            }
            if (!tableManager.coffeeDone)
            {
                // Chooses either coffee line with roughly equal odds.
                float rng = Random.Range(0f, 1f);
                if(rng > 0.5f)
                {
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "GetCoffee1"), 5f);
                }
                else
                {
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "GetCoffee2"), 5f);
                }
            }

            else if(tableManager.coffeeDone && !tableManager.usedRestroom)
            {
                // Reached when the coffee is done but the restroom has not been used yet.
                ShowRandomRestRoomSub();
            }
            else if (tableManager.officePhone.isPhoneRinging)
            {
                // Reached only once coffee and restroom are both done, so a ringing phone takes
                // priority over the booking line.
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "PickUpPhone"), 5f);
            }
            else if (tableManager.coffeeDone && tableManager.usedRestroom && !tableManager.officePhone.isPhoneRinging)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "BookCabinOut"), 5f);
            }
            else
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DoWork"), 5f);
            }
        }
    }

    private void ShowRandomRestRoomSub()
    {
        // Integer Random.Range excludes its maximum, so rng is 0 or 1.
        int rng = Random.Range(0, 2);
        
        if(rng == 1)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "UseRestroom1"), 5f);
        }
        else
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "UseRestroom2"), 5f);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == enterGameObject && entered)
        {
            // Re-arms the trigger for the next entry unless onlyOnce is set.
            if (!onlyOnce) { entered = false; }
        }
    }
}
