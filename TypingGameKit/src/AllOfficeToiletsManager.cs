/*
 * Controls which office toilets have canPee set, and remembers which toilet the player used. Awake
 * and DisableAllToilets enable every toilet instead when the layout checklist's testingToilets
 * flag and global testing are both on. Otherwise every toilet starts locked. When a used toilet is
 * reported, its array position is stored and passed to the janitor, and every toilet is locked.
 */
using UnityEngine;

public class AllOfficeToiletsManager : MonoBehaviour
{
    [Header("NOTE THAT TOILETS ARE INDEXED BASED ON ARRAY INDEX SO 0 - [0], 1 - [1] and so on")]
    [SerializeField]
    private OfficeToiletManager[] toiletManager = new OfficeToiletManager[4];
    public OfficeJanitor officeJanitor;
    [SerializeField]
    private int usedToiletIndex = -1;
    [SerializeField]
    private OfficeLayoutChecklist officeLayoutChecklist;
    public int UsedToiletIndex => usedToiletIndex;


    private void Awake()
    {
        if(officeLayoutChecklist.testingToilets && ChecklistAccess.IsGlobalTestingEnabled())
        {
            EnableAllToilets();
            return;
        }

        DisableAllToilets();
    }


    public void SaveIndexAndDisableAllToilets(OfficeToiletManager officeToiletManager)
    {
        for (int i = 0; i < toiletManager.Length; i++)
        {
            
            // Matching is by reference, so a manager listed twice makes the last index win and
            // notifies the janitor twice.
            if(toiletManager[i] == officeToiletManager)
            {
                usedToiletIndex = i;
                officeJanitor.AssignPlayerStall(i);
            }


            toiletManager[i].canPee = false;
        }
    }

    public void EnableAllToilets()
    {
        foreach (OfficeToiletManager toilet in toiletManager)
        {
            toilet.canPee = true;
        }
    }

    public void DisableAllToilets()
    {
        if (officeLayoutChecklist.testingToilets && ChecklistAccess.IsGlobalTestingEnabled())
        {
            EnableAllToilets();
            return;
        }

        foreach (OfficeToiletManager toilet in toiletManager)
        {
            toilet.canPee = false;
        }
    }
}
