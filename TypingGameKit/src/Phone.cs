/*
 * Pause phone toggled through the static UIManager.OpenPhone action, which InteractPhone is
 * subscribed to only while this component is enabled. InteractPhone does nothing until allowPhone
 * is set, then opens or closes depending on isPaused. Opening confines and shows the cursor, shows
 * the canvas, resets the scrollbars after a short delay, redraws the signal bars and tells
 * notifSystem. ClosePhone locks and hides the cursor again, while ClosePhoneFromConversation
 * leaves the cursor as it is. Other scripts, such as ParkingLotUIManager, poll isPaused to tell
 * whether the phone is open.
 */
using Lean.Gui;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pause phone: opening confines and shows the cursor, closing locks and hides it, and it shows the
/// current signal bars.
/// </summary>
public class Phone : MonoBehaviour
{
    /// <summary>
    /// Set true only by OpenPhone, and false by both close methods.
    /// </summary>
    public bool isPaused = false;
    public GameObject phoneCanvas;
    public Scrollbar[] scrollB;

    [Header("Network Bars")]
    //1-4
    public Image bar1;
    public Image bar2;
    public Image bar3;
    public Image bar4;

    /// <summary>
    /// Read only inside SetNetworkStatus, so a change while the phone is open shows up on the next
    /// open or the next direct call.
    /// </summary>
    public NetworkStatus networkStatus;
    public GameObject networkBarsObj;

    public GameObject noServiceObj;

    private Color lowAlpha;
    private Color highAlpha;

    [SerializeField]
    private LeanPulse leanPulse;

    [SerializeField]
    private LeanPulse callingLeanPulse;
    public enum NetworkStatus
    {
        Bar1,
        Bar2,
        Bar3,
        Bar4,
        NoService

    }

    [SerializeField]
    public bool allowPhone;

    public NotifSystem notifSystem;

    private void Awake()
    {
        // Active during Awake so that objects under the canvas get activated before Start hides
        // it.
        phoneCanvas.SetActive(true);
    }

    private void Start()
    {
        phoneCanvas.SetActive(false);
        
        lowAlpha = Color.white;
        // Unlit bars use white at alpha 0.1; lit bars use full white.
        lowAlpha.a = .1f;
        highAlpha = Color.white;
    }
    private void OnEnable()
    {
        // Every enabled Phone subscribes, so one invoke toggles each of them.
        UIManager.OpenPhone += InteractPhone;
    }
    private void OnDisable()
    {
        UIManager.OpenPhone -= InteractPhone;
    }

    private void InteractPhone()
    {
        // No toggle until allowPhone is set, as after the intro.
        if (!allowPhone) return;

        // isPaused picks the direction: a closed phone opens and an open one closes.
        if (!isPaused)
        {
            OpenPhone();

        }
        else if (isPaused)
        {
            ClosePhone();
        }
    }

    public void OpenPhone()
    {
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = true;
        phoneCanvas.SetActive(true);
        // Started after the canvas is activated, since a coroutine waiting on a just-enabled
        // layout needs the canvas shown.
        StartCoroutine(ResetScrollbars());
        SetNetworkStatus();
        // The chats catch up on what came while the phone was closed.
        if (notifSystem != null) notifSystem.OpenPhone();
        // Set last, after the canvas and cursor are already changed.
        isPaused = true;
    }

    public void ClosePhone()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        phoneCanvas.SetActive(false);
        isPaused = false;

        //bugfix for show cursor when in inspect view
        if(LockBox.instance != null)
        {
            // In the cabin's LockBox state the cursor is shown again right after being hidden,
            // because that view uses it.
            if(LockBox.instance.cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.LockBox)
            {
                CursorModeUtility.ShowCursor();
            }
        }
    }

    /// <summary>
    /// Leaves the cursor lock state and visibility untouched, unlike ClosePhone.
    /// </summary>
    public void ClosePhoneFromConversation()
    {
        phoneCanvas.SetActive(false);
        isPaused = false;
    }

    public void SetNetworkStatus()
    {
        // Does nothing unless both display objects are assigned.
        if (noServiceObj && networkBarsObj)
        {
            // For example, Bar2 lights bar1 and bar2 and dims bar3 and bar4; NoService swaps in
            // noServiceObj and leaves the bar colours as they were.
            if (networkStatus == NetworkStatus.Bar1)
            {
                noServiceObj.SetActive(false);
                networkBarsObj.SetActive(true);
                bar1.color = highAlpha;
                bar2.color = lowAlpha;
                bar3.color = lowAlpha;
                bar4.color = lowAlpha;
            }
            else if (networkStatus == NetworkStatus.Bar2)
            {
                noServiceObj.SetActive(false);
                networkBarsObj.SetActive(true);
                bar1.color = highAlpha;
                bar2.color = highAlpha;
                bar3.color = lowAlpha;
                bar4.color = lowAlpha;
            }
            else if (networkStatus == NetworkStatus.Bar3)
            {
                noServiceObj.SetActive(false);
                networkBarsObj.SetActive(true);
                bar1.color = highAlpha;
                bar2.color = highAlpha;
                bar3.color = highAlpha;
                bar4.color = lowAlpha;
            }
            else if (networkStatus == NetworkStatus.Bar4)
            {
                noServiceObj.SetActive(false);
                networkBarsObj.SetActive(true);
                bar1.color = highAlpha;
                bar2.color = highAlpha;
                bar3.color = highAlpha;
                bar4.color = highAlpha;
            }
            else if (networkStatus == NetworkStatus.NoService)
            {
                noServiceObj.SetActive(true);
                networkBarsObj.SetActive(false);
            }
        }

    }


    #region PhoneScrollBarReset

    public void ResetScroll()
    {
        StartCoroutine(ResetScrollbars());
    }

    IEnumerator ResetScrollbars()
    {
        // Waits 0.1 s so the freshly enabled layout settles before the scroll positions are set,
        // which would otherwise be overwritten.
        yield return new WaitForSeconds(0.1f);

        foreach (var scroller in scrollB)
        {
            // Every listed scrollbar goes to 0, so no null entries may be in the array.
            scroller.value = 0f;
        }
    }

    #endregion

    public void LeanPulse()
    {
        // Both pulse methods only forward to their serialized LeanPulse, which must be assigned.
        leanPulse.Pulse();
    }

    public void CallingLeanPulse()
    {
        callingLeanPulse.Pulse();
    }
}
