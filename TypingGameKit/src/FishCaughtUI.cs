/*
 * Shows which fish was caught by turning on one preview object per species and writing that
 * species' display name into a text label. A caller passes a FishingRod.Fish value to SetFish for
 * each catch, and the method first hides every preview, then enables the one that matches.
 * Catching a northern pike also asks the steamAch singleton to unlock an achievement, if that
 * singleton exists.
 */
using UnityEngine;
using TMPro;

public class FishCaughtUI : MonoBehaviour
{
    public TMP_Text fishName;

    /// <summary>
    /// One scene object per species. All eleven must be assigned, because SetFish calls SetActive
    /// on each of them unconditionally.
    /// </summary>
    public GameObject blueGill;
    public GameObject brookTrout;
    public GameObject chub;
    public GameObject commonCarp;
    public GameObject commonDace;
    public GameObject goldFish;
    public GameObject largeMouthBass;
    public GameObject northernPike;
    public GameObject smallMouthBass;
    public GameObject walleye;
    public GameObject yellowPerch;

    public void SetFish(FishingRod.Fish fish)
    {
        // Hiding every preview first means one left visible by an earlier call never stays shown
        // beside the new one.
        brookTrout.SetActive(false);
        yellowPerch.SetActive(false);
        blueGill.SetActive(false);
        commonDace.SetActive(false);
        commonCarp.SetActive(false);
        chub.SetActive(false);
        goldFish.SetActive(false);
        smallMouthBass.SetActive(false);
        largeMouthBass.SetActive(false);
        northernPike.SetActive(false);
        walleye.SetActive(false);

        // A value with no case here leaves every preview hidden and keeps the label showing the
        // previous name.
        switch (fish)
        {
            case FishingRod.Fish.BrookTrout:

                brookTrout.SetActive(true);
                fishName.text = "Brook Trout";

                break;
            case FishingRod.Fish.YellowPerch:
                yellowPerch.SetActive(true);

                fishName.text = "Yellow Perch";

                break;
            case FishingRod.Fish.BlueGill:
                blueGill.SetActive(true);

                fishName.text = "Blue Gill";
                break;
            case FishingRod.Fish.CommonDace:
                commonDace.SetActive(true);

                fishName.text = "Common Dace";

                break;
            case FishingRod.Fish.CommonCarp:
                commonCarp.SetActive(true);

                fishName.text = "Common Carp";

                break;
            case FishingRod.Fish.Chub:
                chub.SetActive(true);
                fishName.text = "Chub";

                break;
            case FishingRod.Fish.GoldFish:
                goldFish.SetActive(true);

                fishName.text = "GoldFish";

                break;
            case FishingRod.Fish.SmallmouthBass:
                smallMouthBass.SetActive(true);

                fishName.text = "Smallmouth Bass";

                break;
            case FishingRod.Fish.LargemouthBass:
                largeMouthBass.SetActive(true);

                fishName.text = "Largemouth Bass";

                break;
            case FishingRod.Fish.NorthernPike:
                // When no steamAch instance exists, the achievement call is skipped with only a
                // log message, so the pike preview and name still appear.
                if (steamAch.Instance != null)
                {
                    steamAch.Instance.UnlockReelAch();
                }
                else
                {
                    Debug.Log("SteamAch Instance Not Found");
                }
                northernPike.SetActive(true);

                fishName.text = "Northern Pike";

                break;
            case FishingRod.Fish.Walleye:
                walleye.SetActive(true);

                fishName.text = "Walleye";
                
                break;
        }
    }


}
