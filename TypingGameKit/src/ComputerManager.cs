/*
 * Drives an in-game desktop: while isDesktopOn is set, Update moves a cursor graphic under the
 * mouse, plays click and key sounds, and handles Escape, keypad Enter and the print key. The
 * browser, sheets and type master windows share one pattern. Each has an open flag and a
 * transition flag cleared by its tween's onComplete, a Toggle that ignores calls mid-transition,
 * and a tab sprite that turns active on open and inactive only after the close tween ends. The
 * browser steps through mock pages with coroutines that show a loading icon for three seconds.
 * Leaving captures the final screen into a texture shown on the monitor mesh, then a fade callback
 * returns the player to the table. InitComputer removes phone.HandlePhone from OnEsc, and the
 * ExitComputer fade callback adds it back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Collections;

public class ComputerManager : MonoBehaviour
{
    /// <summary>
    /// Also works as a debounce flag: Click() holds it false for 0.05 s, and Update starts no click
    /// sound during that time.
    /// </summary>
    public bool clickSound = true;
    public GameObject parentObject;
    public Canvas parentCanvas;
    public Canvas cursorCanvas;
    public RectTransform cursor;
    public AudioSource clickAS;
    public AudioClip[] clicks;
    public AudioClip[] keyboardSounds;
    public AudioSource keyboardAS;
    public AudioSource computerBackgroundAS;
    [SerializeField] private OfficeSceneAmbienceUpdater ambienceUpdater;
    public AudioSource confirmationAS;
    public AudioSource printAS;
    public bool openSheetsOnStart = true;

    /// <summary>
    /// DisplayNextCharacter shows the prefix of this string that has as many characters as the
    /// player has typed, so the bar spells it out key by key whatever keys are pressed.
    /// </summary>
    private string searchString = "Rentacabin.com";
    private string searchStringCabin = "Woodbury";
    /// <summary>
    /// Each window has a start pose, where its open tween begins and its close tween ends, and an
    /// end pose, where it rests while open.
    /// </summary>
    private Vector3 browserEndPos = new Vector3(52f, 33.915f, 0f); 
    private Vector3 browserStartPos = new Vector3(-532f, -473f, 0f); 
    /// <summary>
    /// Cleared once the search runs, so keypad Enter in Update cannot start the page load a second
    /// time.
    /// </summary>
    private bool searchPageOn = true;
    [SerializeField] private KeyCode printKey = KeyCode.K;
    private Vector3 sheetsEndPos = new Vector3(59f, -18f, 0f); 
    private Vector3 sheetsStartPos = new Vector3(-242f, -473f, 0f); 
    private Vector3 typeMasterEndPos = new Vector3(0, 45, 0f);
    private Vector3 typeMasterStartPos = new Vector3(34, -473, 0f);

    public bool isDesktopOn = false;

    public TMP_InputField inputField;
    public TMP_Text searchBarText;
    public TMP_InputField inputFieldCabin;
    public TMP_Text searchBarTextCabin;
    public GameObject browserWindow;
    public RectTransform browserWindowRect;  
    private bool isBrowserWindowOpen = false;
    private bool isBrowserInTransition = false;

    public Image browserTabImage;
    public Image sheetsTabImage;
    public Image typeMasterTabImage;
    public Sprite activeTabSprite;
    public Sprite UnactiveTabSprite;

    public GameObject searchPage;
    public GameObject AirbnbPage;
    public GameObject homePage;
    public GameObject cabinListPage;
    public GameObject mainCabinPage;
    public GameObject confirmationPopup;
    public TMP_Text linkText;
    private bool searchTextDone = false;
    private bool searchTextDoneCabin = false;
    public GameObject loadingIcon;
    public MeshRenderer screenMesh;
    public Material screenMaterial;
    /// <summary>
    /// Created once in Start at the screen size of that moment and reused by both capture
    /// coroutines.
    /// </summary>
    private Texture2D screenCapture;
    [SerializeField] private GameObject crossHairCanvas;
    [SerializeField] private TableManager tableManager;
    [SerializeField] private OfficeLayoutGameManager officeLayoutGameManager;
    [SerializeField] private PhoneNoBattery phone;
    [SerializeField] private InputManager inputManager;

    /// <summary>
    /// Reset in Start; DisplayNextCharacter will not advance the search text until both are true
    /// and tableManager.usedRestroom is also true.
    /// </summary>
    public bool coffeeDone;
    public bool callDone;

    /// <summary>
    /// Escape exits only while this is true and no mini-game is running.
    /// </summary>
    public bool canExit;


    [Header("Sheets")]
    public GameObject sheetWindow;  
    public RectTransform sheetWindowRect;  
    private bool isSheetsWindowOpen = false;
    private bool isSheetsInTransition = false;


    [Header("Type master")]
    public TypeMasterManager typeMasterManager;
    public TypingShooterComputerManager typingShooterComputerManager;

    public GameObject typeMasterWindow;  
    public RectTransform typeMasterWindowRect;  
    public bool istypeMasterWindowOpen = false;
    private bool istypeMasterWindowInTransition = false;

    [Header("New variables")]
    [SerializeField] private List<ComputerIcon> icons;
    private int iconsCount;

    // for other scripts
    public bool justExitedComputer = false;

    void Start()
    {
        iconsCount = icons.Count;
        coffeeDone = false;
        callDone = false;
        // RGB24 without mipmaps, matching the full-screen ReadPixels copy made on exit.
        screenCapture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        // Places the sheets window directly at its end pose, with no tween, so it is open and on
        // top from the first frame.
        if (openSheetsOnStart)
            OpenSheetsOnStart();
    }

    void Update()
    {
        if (isDesktopOn) {
            Vector2 mousePos;
            // Converts the mouse's screen point into parentCanvas local space using that canvas's
            // camera, then back to world space, so the cursor can be positioned through its world
            // position.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parentCanvas.transform as RectTransform, Input.mousePosition, parentCanvas.worldCamera, out mousePos);

            Vector3 newCursor = parentCanvas.transform.TransformPoint(mousePos);
            cursor.transform.position = newCursor;

            // Either mouse button counts as a click.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
                if (clickSound)
                    StartCoroutine(Click());
            }
            
            // anyKeyDown is also true for mouse buttons, so left and right clicks are excluded
            // here to keep a key sound from playing on top of the click sound.
            if (Input.anyKeyDown && !Input.GetKeyDown(KeyCode.Mouse0) && !Input.GetKeyDown(KeyCode.Mouse1)) {
                keyboardAS.PlayOneShot(keyboardSounds[Random.Range(0, keyboardSounds.Length)]);
            }

            if (Input.GetKeyDown(KeyCode.Escape) && canExit && !typingShooterComputerManager.insideMiniGame)
            {
                ExitComputer();
            }

            // Only the numeric keypad's Enter triggers the search here, and only once the search
            // text is complete and the search page is still showing.
            if (searchTextDone && searchPageOn && Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                SearchButton();
            }
            // The print key is ignored while either input field has focus, so typing that letter
            // into a field does not complete the scene.
            if (Input.GetKeyDown(printKey) && !inputField.isFocused && !inputFieldCabin.isFocused && !typingShooterComputerManager.insideMiniGame) {
                PrintButton();
            }
        } 
    }

    public void InitComputer()
    {
        isDesktopOn = true;
        parentObject.gameObject.SetActive(true);
        ambienceUpdater.FadeAmbienceToComputer(2);
        computerBackgroundAS.Play();

        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Confined;
        crossHairCanvas.SetActive(false);
        // While at the desktop, Esc no longer reaches the phone; the ExitComputer fade callback
        // subscribes it again.
        inputManager.OnEsc -= phone.HandlePhone;
        // If the type master window was left open and on top, its mini-game resumes on entry.
        if (typeMasterWindow.activeSelf && IsLastSibling(typeMasterWindow.transform))
        {
            typingShooterComputerManager.OpenMiniGame();
        }
    }

    public bool IsLastSibling(Transform thisTransform)
    {
        RectTransform parentRect = thisTransform.parent.GetComponent<RectTransform>();
        // The last sibling is drawn last, which puts it in front. The parent needs a RectTransform
        // for this lookup.
        return thisTransform.GetSiblingIndex() == parentRect.childCount - 1;
    }

    public void ExitComputer()
    {
        // Exit is refused when the computer is not in use, while a mini-game is running or while
        // canGetup is false. In those cases the desktop stays on and nothing is captured.
        if (!tableManager.usingComputer)
        {
            return;
        }
        if (typingShooterComputerManager.insideMiniGame || !typingShooterComputerManager.canGetup)
        {
            return;
        }
        isDesktopOn = false;
        ambienceUpdater.FadeAmbienceToExitComputer(2);
        computerBackgroundAS.Stop();
        typingShooterComputerManager.CloseMiniGame();
        // The capture coroutine waits for the end of the frame, so it reads the desktop as last
        // rendered; the desktop object itself stays active until the fade callback.
        StartCoroutine(CapturePhoto());
        StartCoroutine(ResetLayerAfterSeconds());
    }

    private IEnumerator ResetLayerAfterSeconds()
    {
        yield return new WaitForSeconds(2);
        // The monitor layer switches back two seconds after exit begins.
        tableManager.monitorLayer.SwitchToOriginalLayer();
    }

    private IEnumerator Click()
    {
        clickSound = false;
        // A random clip with pitch between 0.95 and 1.05 keeps repeated clicks from sounding
        // identical.
        clickAS.clip = clicks[Random.Range(0, clicks.Length)];
        clickAS.pitch = Random.Range(0.95f, 1.05f);
        clickAS.Play();
        // Small delay prevents one click from being played twice
        yield return new WaitForSeconds(0.05f);
        clickSound = true;
    }
    

    public void DisplayNextCharacter()
    {
        
        if (searchBarText.text != searchString)
        {
            // Until all three tasks are done, the method returns early and neither the bar nor the
            // field is changed.
            if(!coffeeDone || !callDone || !tableManager.usedRestroom)
            {
                Debug.Log("coffee or restroom use or mike's call not done");
                return;
            }
            
            
            
            // The length is capped at searchString's length so Substring stays in range.
            int stringLength = Mathf.Min(inputField.text.Length, searchString.Length);
            // The typed characters are replaced by the target prefix. For example, typing 5
            // characters shows the first 5 characters of searchString, and typing 20 is capped at
            // the string's 14 characters.
            searchBarText.text = searchString.Substring(0, stringLength); 
            inputField.text = searchString.Substring(0, stringLength); 
        }
        else // done
        {
            // Reached on a call made after the bar already shows the whole string; the field is
            // then locked and searching is allowed.
            searchTextDone = true;
            inputField.text = searchString;
            inputField.interactable = false;
        }
    }

    public void DisplayNextCharacterCabin()
    {
        
        if (searchBarTextCabin.text != searchStringCabin)
        {
            // Same mapping as DisplayNextCharacter for the cabin field, without the task gate.
            int stringLength = inputFieldCabin.text.Length;
            searchBarTextCabin.text = searchStringCabin.Substring(0, stringLength); 
            inputFieldCabin.text = searchStringCabin.Substring(0, stringLength); 
        }
        else // done
        {
            searchTextDoneCabin = true;
            inputFieldCabin.text = searchStringCabin;
            inputFieldCabin.interactable = false;
        }
    }

    public void OpenBrowserWindow()
    {
        if (isBrowserWindowOpen)
        {
            return;
        }

        isBrowserWindowOpen = true;
        isBrowserInTransition = true;

        browserWindow.SetActive(true);

        // Besides bringing the window forward, this also sets the window's open flag.
        RenderWindowOnTop(browserWindow.transform);

        // Position and scale are reset before tweening, so every open starts from the same small
        // pose at the start position.
        browserWindowRect.localPosition = browserStartPos;
        browserWindowRect.DOLocalMove(browserEndPos, 0.3f).SetEase(Ease.OutQuad);
        
        browserWindow.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        browserWindow.transform.DOScale(1, 0.3f).SetEase(Ease.OutQuad).onComplete = StopTransition;

        // The tab turns active immediately, but it turns inactive only when the close tween
        // completes, in DisableBrowserWindow.
        EnableBrowserTab();
    }

    public void CloseBrowserWindow()
    {
        if (!isBrowserWindowOpen)
        {
            return;
        }

        isBrowserWindowOpen = false;
        isBrowserInTransition = true;

        // Scale snaps to 1 so the shrink always runs from 1 to 0.1 over 0.3 s.
        browserWindow.transform.localScale = new Vector3(1f, 1f, 1f);
        browserWindowRect.DOLocalMove(browserStartPos, 0.3f).SetEase(Ease.InQuad);
        browserWindow.transform.DOScale(0.1f, 0.3f).SetEase(Ease.InQuad).onComplete = DisableBrowserWindow;
    }

    public void ToggleBrowserWindow()
    {
        if (isBrowserInTransition)
        {
            return;
        }
        if (!isBrowserWindowOpen)
        {
            OpenBrowserWindow();
            return;
        }
        CloseBrowserWindow();
    }
    
    public void DisableBrowserWindow()
    {
        browserWindow.SetActive(false);
        DisableBrowserTab();
        StopTransition();
    }
    /// <summary>
    /// Clears only the browser's transition flag; the other windows use their own Stop methods.
    /// </summary>
    public void StopTransition()
    {
        isBrowserInTransition = false;
    }

    public void EnableBrowserTab()
    {
        browserTabImage.sprite = activeTabSprite;
    }

    public void DisableBrowserTab()
    {
        browserTabImage.sprite = UnactiveTabSprite;
    }

    public void OpenSheetsOnStart()
    {
        // Sets the open state directly with no transition, so ToggleSheetsWindow can act on the
        // first click.
        isSheetsWindowOpen = true;
        sheetWindow.SetActive(true);  
        isSheetsInTransition = false;
        RenderWindowOnTop(sheetWindow.transform);
        sheetWindowRect.localPosition = sheetsEndPos;  
        EnableSheetsTab();
    }

    public void OpenSheetsWindow()
    {
        if (isSheetsWindowOpen)
        {
            return;
        }

        isSheetsWindowOpen = true;
        isSheetsInTransition = true;

        sheetWindow.SetActive(true);  

        RenderWindowOnTop(sheetWindow.transform);

        sheetWindowRect.localPosition = sheetsStartPos;  
        sheetWindowRect.DOLocalMove(sheetsEndPos, 0.3f).SetEase(Ease.OutQuad);
        
        sheetWindow.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        sheetWindow.transform.DOScale(1, 0.3f).SetEase(Ease.OutQuad).onComplete = StopSheetsWindowTransition;

        EnableSheetsTab();
    }

    /// <summary>
    /// Moves the window to the front and keeps the matching open flag true for whichever of the
    /// three windows is passed in; any other transform is only reordered.
    /// </summary>
    public void RenderWindowOnTop(Transform transform)
    {
        transform.SetAsLastSibling();

        if (transform == typeMasterWindow.transform)
        {
            istypeMasterWindowOpen = true;
        }
        else if (transform == sheetWindow.transform)
        {
            isSheetsWindowOpen = true;
        }
        else if (transform == browserWindow.transform)
        {
            isBrowserWindowOpen = true;
        }
    }

    public void CloseSheetsWindow()
    {
        if (!isSheetsWindowOpen)
        {
            return;
        }

        isSheetsWindowOpen = false;
        isSheetsInTransition = true;

        sheetWindow.transform.localScale = new Vector3(1f, 1f, 1f);
        sheetWindowRect.DOLocalMove(sheetsStartPos, 0.3f).SetEase(Ease.InQuad);
        sheetWindow.transform.DOScale(0.1f, 0.3f).SetEase(Ease.InQuad).onComplete = DisableSheetsWindow;
    }

    public void ToggleSheetsWindow()
    {
        if (isSheetsInTransition)
        {
            return;
        }
        if (!isSheetsWindowOpen)
        {
            OpenSheetsWindow();
            return;
        }
        CloseSheetsWindow();
    }
    
    public void DisableSheetsWindow()
    {
        sheetWindow.SetActive(false);
        DisableSheetsTab();
        StopSheetsWindowTransition();
    }
    public void StopSheetsWindowTransition()
    {
        isSheetsInTransition = false;
    }

    public void EnableSheetsTab()
    {
        sheetsTabImage.sprite = activeTabSprite;
    }

    public void DisableSheetsTab()
    {
        sheetsTabImage.sprite = UnactiveTabSprite;
    }

    public void OpenTypeMasterWindow()
    {
        if (istypeMasterWindowOpen)
        {
            return;
        }
        // ExitComputer returns early while canGetup is false, so opening this window blocks
        // leaving until the flag is set true again.
        typingShooterComputerManager.canGetup = false;

        istypeMasterWindowOpen = true;
        istypeMasterWindowInTransition = true;

        typeMasterWindow.SetActive(true);

        RenderWindowOnTop(typeMasterWindow.transform);

        typeMasterWindowRect.localPosition = typeMasterStartPos;
        typeMasterWindowRect.DOLocalMove(typeMasterEndPos, 0.3f).SetEase(Ease.OutQuad);
        
        typeMasterWindow.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        // This window grows to 1.8 rather than 1; closing snaps it to 1 before shrinking.
        typeMasterWindow.transform.DOScale(1.8f, 0.3f).SetEase(Ease.OutQuad).onComplete = StopTypeMasterWindowTransition;


        // The mini-game opens 0.2 s after the window starts opening, before the 0.3 s tween
        // finishes.
        StartCoroutine(OpenMiniGameAfterOpenDelay());
        EnableTypeMasterTab();
    }

    private IEnumerator OpenMiniGameAfterOpenDelay()
    {
        yield return new WaitForSeconds(0.2f);
        typingShooterComputerManager.OpenMiniGame();
    }

    public void CloseTypeMasterWindow()
    {
        if (!istypeMasterWindowOpen)
        {
            return;
        }

        istypeMasterWindowOpen = false;
        istypeMasterWindowInTransition = true;

        typeMasterWindow.transform.localScale = new Vector3(1f, 1f, 1f);
        typeMasterWindowRect.DOLocalMove(typeMasterStartPos, 0.3f).SetEase(Ease.InQuad);
        typeMasterWindow.transform.DOScale(0.1f, 0.3f).SetEase(Ease.InQuad).onComplete = DisableTypeMasterWindow;

        // The mini-game closes as soon as closing starts, without waiting for the shrink to end.
        typingShooterComputerManager.CloseMiniGame();
    }

    public void ToggleTypeMasterWindow()
    {
        if (istypeMasterWindowInTransition)
        {
            return;
        }
        if (!istypeMasterWindowOpen)
        {
            OpenTypeMasterWindow();
            return;
        }
        CloseTypeMasterWindow();
    }
    
    public void DisableTypeMasterWindow()
    {
        typeMasterWindow.SetActive(false);
        DisableTypeMasterTab();
        StopTypeMasterWindowTransition();
    }
    public void StopTypeMasterWindowTransition()
    {
        istypeMasterWindowInTransition = false;
    }

    public void EnableTypeMasterTab()
    {
        typeMasterTabImage.sprite = activeTabSprite;
    }

    public void DisableTypeMasterTab()
    {
        typeMasterTabImage.sprite = UnactiveTabSprite;
    }

    public void SearchButton()
    {
        if (searchTextDone)
        {
            StartCoroutine(LoadAirbnbPage());
            // Cleared after the load starts, so a later keypad Enter or button press does not load
            // the page again.
            searchPageOn = false;
        }
    }
    /// <summary>
    /// Each page loader hides only the page before it, shows the loading icon and a new address,
    /// waits three seconds and then shows the next page.
    /// </summary>
    IEnumerator LoadAirbnbPage()
    {
        searchPage.SetActive(false);
        loadingIcon.SetActive(true);
        linkText.text = "www.rentacabin.com";
        yield return new WaitForSeconds(3);
        loadingIcon.SetActive(false);
        AirbnbPage.SetActive(true);
    }
    public void searchCabinButton()
    {
        if (searchTextDoneCabin)
        { 
            StartCoroutine(LoadCabinListPage());
        }
    }
    IEnumerator LoadCabinListPage()
    {
        homePage.SetActive(false);
        loadingIcon.SetActive(true);
        linkText.text = "www.rentacabin.com/search?q=Woodbury";
        yield return new WaitForSeconds(3);
        loadingIcon.SetActive(false);
        cabinListPage.SetActive(true);
    }

    public void BookCabinButton()
    {
       // There is no guard here, so each call starts another load coroutine.
       StartCoroutine(LoadMainCabinPage());
    }

    IEnumerator LoadMainCabinPage()
    {
        cabinListPage.SetActive(false);
        loadingIcon.SetActive(true);
        linkText.text = "www.rentacabin.com/cabins/828304";
        yield return new WaitForSeconds(3);
        loadingIcon.SetActive(false);
        mainCabinPage.SetActive(true);
    }

    public void ConfirmationPopup()
    {
        confirmationPopup.SetActive(true);
        confirmationAS.Play();
    }

    public void ShowOverBudgetSub()
    {
        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "OverBudget"), 5);
    }

    IEnumerator CapturePhoto()
    {
        // ReadPixels must run after rendering has finished, which is why the copy waits for the
        // end of the frame.
        yield return new WaitForEndOfFrame();
       
        Rect regionToRead = new Rect(0, 0, Screen.width, Screen.height);
        // Copies the whole screen into the texture at its origin; Apply then uploads the pixels so
        // the material can show them.
        screenCapture.ReadPixels(regionToRead, 0, 0, false);
        screenCapture.Apply();
        ApplyTexture();
    }

    void ApplyTexture() 
    {
        screenMesh.material = screenMaterial;
        screenMaterial.mainTexture = screenCapture;
        // Setting the emission map as well makes the captured image glow on the monitor.
        screenMaterial.SetTexture("_EmissionMap", screenCapture);

        // The texture is applied in every case, but the fade and return to the table happen only
        // while the player state is InComputer.
        if (officeLayoutGameManager.currentPlayerState == OfficeLayoutGameManager.PlayerState.InComputer)
        {
            // The callback passed to the fade coroutine restores the world view. It turns off the
            // desktop, shows the crosshair, re-subscribes the phone to Esc, clears the search text
            // and marks the computer unused.
            StartCoroutine(officeLayoutGameManager.RequestFadeInAndFadeOut(0.5f, 0.5f, 1.5f, () =>
            {
                justExitedComputer = true;
                tableManager.MoveToTable();
                parentObject.gameObject.SetActive(false);
                crossHairCanvas.SetActive(true);
                inputManager.OnEsc += phone.HandlePhone;
                
                searchBarText.text = "";
                inputField.text = "";
                CursorModeUtility.HideCursor();
                tableManager.usingComputer = false;
            }));
        }
    }

    /// <summary>
    /// Reached from the print key in Update; it plays the print sound and completes the scene.
    /// </summary>
    public void PrintButton()
    {
        printAS.Play();
        officeLayoutGameManager.CompleteTheScene();
    }

    /// <summary>
    /// Unlike ExitComputer, this path has no guards, does not fade the ambience, close the
    /// mini-game or reset the monitor layer. Its fade callback also leaves OnEsc and usingComputer
    /// unchanged.
    /// </summary>
    public void ExitComputerPrinter()
    {
        isDesktopOn = false;
        computerBackgroundAS.Stop();
        StartCoroutine(CapturePhotoPrinter());
    }
    IEnumerator CapturePhotoPrinter()
    {
        yield return new WaitForEndOfFrame();
       
        Rect regionToRead = new Rect(0, 0, Screen.width, Screen.height);
        screenCapture.ReadPixels(regionToRead, 0, 0, false);
        screenCapture.Apply();
        ApplyTexturePrinter();
    }

    void ApplyTexturePrinter() 
    {
        screenMesh.material = screenMaterial;
        screenMaterial.mainTexture = screenCapture;
        screenMaterial.SetTexture("_EmissionMap", screenCapture);

        if (officeLayoutGameManager.currentPlayerState == OfficeLayoutGameManager.PlayerState.InComputer)
        {
            StartCoroutine(officeLayoutGameManager.RequestFadeInAndFadeOut(0.5f, 0.5f, 1.5f, () =>
            {
                tableManager.MoveToTablePrinter();
                parentObject.gameObject.SetActive(false);
                crossHairCanvas.SetActive(true);

                
                searchBarText.text = "";
                inputField.text = "";
                CursorModeUtility.HideCursor();
            }));
        }
    }

    #region OldCodeToIntegrateAfter
    public void EnableClickedAndDisableOtherIcons(int clickedIndex)
    {
        // Highlights every icon whose index equals clickedIndex and turns off the rest; if two
        // icons share an index, both light up.
        foreach(ComputerIcon ci in icons)
        {
            if(ci.index == clickedIndex)
            {
                ci.whiteOutlineGO.SetActive(true);
                ci.whiteShadowGO.SetActive(true);
            }
            else
            {
                ci.whiteOutlineGO.SetActive(false);
                ci.whiteShadowGO.SetActive(false);
            }
        }
    }
    #endregion
}
