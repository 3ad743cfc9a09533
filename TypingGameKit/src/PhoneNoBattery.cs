/*
 * Toggles a phone overlay on each Esc input, checked against janitor, conversation and table-use
 * state, and flips the shared game pause flag whenever it opens or closes the phone. Opening turns
 * off first-person movement, shows the cursor and, while seated, unhooks the get-up handler.
 * Closing reverses each of those steps.
 */
using UnityEngine;

public class PhoneNoBattery : MonoBehaviour
{
    [SerializeField]
    private InputManager inputManager;

    [SerializeField]
    private TableManager tableManager;

    [SerializeField]
    private OfficeLayoutGameManager officeLayoutGameManager;

    [SerializeField]
    private OfficeLayoutUIManager officeLayoutUIManager;

    [SerializeField]
    private OfficeLayoutPlayerController officeLayoutPlayerController;

    [SerializeField]
    private OfficeJanitor officeJanitor;

    public GameObject phoneNoBattery;

    public bool usingPhone = false;

    public bool UsingPhone { get => usingPhone;}

    // Start is called before the first frame update
    void Start()
    {
        // From here on HandlePhone runs on every Esc the input manager raises.
        inputManager.OnEsc += HandlePhone;
    }

    public void HandlePhone()
    {
        // The janitor check comes before every other check. It only hides the phone and leaves the
        // pause flag untouched.
        if (officeJanitor.disablePhoneAccess)
        {
            ClosePhoneInConversation();
            return;
        }

        if (officeLayoutUIManager.inCoversation)
        {
            return;
        }
                
        if(tableManager.usingComputer || tableManager.usingTelephone)
        {
            return;
        }

        // The pause flag is read before the toggle below, so unpaused means open and paused means
        // close.
        if (!officeLayoutGameManager.isPaused)
        {
            OpenPhone();
        }
        else if (officeLayoutGameManager.isPaused)
        {
            ClosePhone();
        }


        // Toggled after the open or close call, so the next Esc takes the opposite branch.
        officeLayoutGameManager.isPaused = !officeLayoutGameManager.isPaused;
    }

    public void OpenPhone()
    {
        usingPhone = true;
        phoneNoBattery.SetActive(true);
        officeLayoutPlayerController.firstPersonController.enabled = false;
        CursorModeUtility.ShowCursor();
        if (tableManager.isSitting)
        {
            // While seated, removing this handler keeps a get-up press from moving the player back
            // to first-person behind the phone; ClosePhone adds it back under the same check.
            inputManager.OnGetUp -= tableManager.MoveToFPC;
        }
    }

    public void ClosePhone()
    {
        phoneNoBattery.SetActive(false);
        officeLayoutPlayerController.firstPersonController.enabled = true;
        CursorModeUtility.HideCursor();
        if (tableManager.isSitting)
        {
            inputManager.OnGetUp += tableManager.MoveToFPC;
        }
        usingPhone = false;
    }

    public void ClosePhoneInConversation()
    {
        phoneNoBattery.SetActive(false);
        usingPhone = false;
    }
}
