/*
 * Holds a set of fish objects and hides them all when the scene starts. Other code can then reveal
 * them one by one by fixed position, or all at once, and nothing here hides them again after
 * Start.
 */
using UnityEngine;

public class IceBoxCookingController : MonoBehaviour
{
    [SerializeField] private GameObject[] fishes;

    private void Start()
    {
        //disable all fishes
        DisableAllFishes();
    }

    private void DisableAllFishes()
    {
        foreach (var fish in fishes)
        {
            fish.SetActive(false);
        }
    }

    //function enable fish1
    public void EnableFish1()
    {
        // The enable methods use indexes 0 to 3, so the array needs at least four entries for all
        // of them to work.
        fishes[0].SetActive(true);
    }

    //function enable fish2
    public void EnableFish2()
    {
        fishes[1].SetActive(true);
    }

    //function enable fish3
    public void EnableFish3()
    {
        fishes[2].SetActive(true);
    }

    //function enable fish4
    public void EnableFish4()
    {
        fishes[3].SetActive(true);
    }

    public void EnableAllFishes()
    {
        foreach (var fish in fishes)
        {
            fish.SetActive(true);
        }
    }
}
