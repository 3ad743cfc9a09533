/*
 * Drives an in-world ATM as a state machine in which ChangeATMState swaps the visible UI screens
 * and records currentState, and the public GoTo methods, button handlers and timed coroutines all
 * route through it. A session starts in Welcome, inserts the card through the animator, and takes
 * a four-keystroke masked PIN. Menus then lead either to a balance view or to a withdrawal that is
 * totalled, checked against the balance after a delay, and then dispensed or refused. Keyboard
 * input is read in Update only while the public inUse flag is true. Timed returns and short
 * warning overlays run as coroutines that call back into ChangeATMState when their delay ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ATMManager : MonoBehaviour
{
    /// <summary>
    /// The states ChangeATMState handles; each named value has its own case, so the default error
    /// branch is reached only by a value cast from outside this set.
    /// </summary>
    public enum ATMState
    {
        Welcome,
        EnterPin,
        SelectScreen,
        TypeOfAccount,
        Withdrawal,
        Wait,
        Success,
        Failure,
        Balance
    }

    /// <summary>
    /// Serialized so the starting state can be chosen in the Inspector; Awake passes it to
    /// ChangeATMState so the matching screens show at load.
    /// </summary>
    [Header("ATM variables")]
    [SerializeField] private ATMState currentState;
    /* the object dispensed when success screen is true */
    [SerializeField] private GameObject dispensedCash;
    private ATMState CurrentState
    {
        get { return currentState; }
    }

    /* the ATM card object which will palyer will look at */
    public GameObject atmCard;
    /// <summary>
    /// Its bool parameter, hashed into cardInsertParam in Awake, starts and reverses the
    /// card-insert animation.
    /// </summary>
    [SerializeField] private Animator cardAnimator;

    /* related to the camera when looking at ATM */
    [SerializeField] private ATMCamera atmCamera;

    [Header("State UI screens")] //UI Screens
    [SerializeField] private GameObject welcomeScreen;
    [SerializeField] private GameObject welcomeScreenButton;
    [SerializeField] private GameObject commonBGScreen;
    [SerializeField] private GameObject pinScreen;
    [SerializeField] private TMP_Text pinField;
    [SerializeField] private GameObject selectScreen;
    [SerializeField] private GameObject accountTypeScreen;
    [SerializeField] private GameObject withdrawalScreen;
    [SerializeField] private TMP_Text withdrawalAmountField;
    [SerializeField] private GameObject waitScreen;
    [SerializeField] private GameObject successScreen;
    [SerializeField] private TMP_Text successBalanceField;
    [SerializeField] private GameObject failureScreen;
    [SerializeField] private GameObject balanceScreen;
    [SerializeField] private TMP_Text enquiryBalanceField;

    [Header("Message UI screens")] //UI Screens
    [SerializeField] private GameObject serviceNotAvailableScreen;
    [SerializeField] private GameObject maxLimitWarningScreen;
    [SerializeField] private GameObject zeroEntryWarningScreen;

    /// <summary>
    /// One source plays every ATM sound; Success turns looping on and sets the beep clip, which
    /// OnClickingBankNotes has to undo before it plays the pickup sound.
    /// </summary>
    [Header("Sounds")] [SerializeField] private AudioSource atmAudioSource;
    [SerializeField] private AudioClip pinInputSound;
    [SerializeField] private AudioClip uiButtonSound;
    [SerializeField] private AudioClip processingSound;
    [SerializeField] private AudioClip cashReadyBeepSound;
    [SerializeField] private AudioClip cashPickupSound;
    
    /// <summary>
    /// Reduced only by DeductMoneyFromAccount when Success is entered; Wait compares it with the
    /// total to choose Success or Failure. With 4355.71 and a 300 withdrawal, the balance becomes
    /// 4055.71.
    /// </summary>
    [SerializeField] private float playerBalance = 4355.71f;
    /// <summary>
    /// Caps the sum of all button presses in one transaction, not a single press.
    /// </summary>
    [SerializeField] private float maxWithdrawLimitPerTransaction = 1000.00f;

    [Header("Timers")] [SerializeField] private float waitAfterDisplayingBalance = 5f;
    [SerializeField] private float withdrawalProcessingTime = 5f;
    [SerializeField] private float onFailureTime = 3f;
    [SerializeField] private float messageDisplayTime = 4f;
    [SerializeField] private float resetAfterCollectingCashTime = 2f;
    
    /// <summary>
    /// Set once four keys are typed; SelectScreen refuses to open until it is true, and
    /// ResetPinField clears it on every entry to EnterPin.
    /// </summary>
    private bool pinEntered;
    public bool inUse;
    /// <summary>
    /// Only the count of keystrokes is checked; key values are never stored, so any four keys
    /// complete the PIN.
    /// </summary>
    private int maxPinlength = 4;
    private int enteredPinLength;
    /// <summary>
    /// Running withdrawal total; zeroed on each entry to Withdrawal and otherwise kept after a
    /// withdrawal until the next one starts.
    /// </summary>
    private float amountToDeduct;
    private int cardInsertParam;

    private void Awake()
    {
        dispensedCash.SetActive(false);
        atmCard.SetActive(false);
        ChangeATMState(currentState);
        ResetPinField();
        cardInsertParam = Animator.StringToHash("insertCard");
    }
    
    private void ResetPinField()
    {
        pinField.text = "";
        enteredPinLength = 0;
        pinEntered = false;
    }

    /* Update method just for player inputs */
    private void Update()
    {
        // Stops both key handling and automatic card insertion while the ATM is not being used.
        if (!inUse) { return; }

        // Any key except the two mouse buttons and Space counts as a PIN keystroke, letters
        // included.
        if ((Input.anyKeyDown) && (!Input.GetKeyDown(KeyCode.Mouse0)) 
             && (!Input.GetKeyDown(KeyCode.Mouse1)) && (!Input.GetKeyDown(KeyCode.Space)) )
        {
            HandlePinInput();
        }

        // Shows the card and starts its animation when in Welcome with no card visible;
        // EnabledAndInsertCard's own guard prevents repeats once the card is active.
        if ((currentState == ATMState.Welcome) && (!atmCard.activeSelf)) { EnabledAndInsertCard(); }
    }
    
    /// <summary>
    /// Counts keystrokes only in EnterPin and before the fourth; four presses give "****" and set
    /// pinEntered, and a fifth changes nothing until ResetPinField runs on the next EnterPin entry.
    /// </summary>
    public void HandlePinInput()
    {
        /* exit case */
        if (Input.GetKeyDown(KeyCode.Space))
        {
            return;
        }
        else if (currentState == ATMState.EnterPin && !pinEntered)
        {
            if (enteredPinLength < maxPinlength)
            {
                pinField.text += "*";
                enteredPinLength++;
                
                atmAudioSource.PlayOneShot(pinInputSound);

                if (enteredPinLength == maxPinlength) { pinEntered = true; }
            }
        }
    }

    public void PlayTouchButtonClick() { atmAudioSource.PlayOneShot(uiButtonSound); }

    public void DisplayServiceNotavailable()
    {
        // Prevents a second overlay coroutine from starting while the message is already showing.
        if (serviceNotAvailableScreen.activeSelf) { return; }

        // Only the select menu shows this message; calls in other states are ignored.
        if (currentState == ATMState.SelectScreen) { StartCoroutine(DisplayMessage(messageDisplayTime,
                                                     serviceNotAvailableScreen, null)); }
    }

    /// <summary>
    /// Collecting the cash stops the looping beep (loop must be cleared because Success turned it
    /// on), hides the cash and returns to Welcome after resetAfterCollectingCashTime.
    /// </summary>
    public void OnClickingBankNotes()
    {
        if (currentState == ATMState.Success)
        {
            atmAudioSource.Stop();
            atmAudioSource.loop = false;
            atmAudioSource.PlayOneShot(cashPickupSound);
            dispensedCash.SetActive(false);
            StartCoroutine(ReturnToState(resetAfterCollectingCashTime, ATMState.Welcome, null));
        }
    }

    /// <summary>
    /// Adds one button's value to the total unless that would pass the limit. With a limit of 1000,
    /// presses of 500 and 400 give 900, and a further 200 would make 1100, so the warning shows and
    /// its callback re-enters Withdrawal, which zeroes the total.
    /// </summary>
    public void AddWithdrawalAmount(float withdrawalValue)
    {
        if (currentState != ATMState.Withdrawal) {  return; }

        if (amountToDeduct + withdrawalValue > maxWithdrawLimitPerTransaction)
        {
            StartCoroutine(DisplayMessage(messageDisplayTime, maxLimitWarningScreen,
                () => { withdrawalAmountField.text = "$0.0"; ChangeATMState(ATMState.Withdrawal); }));
            
            return;
        }

        amountToDeduct += withdrawalValue;
        // The C2 format follows the current culture's currency symbol, while the reset text is
        // always the fixed "$0.0".
        withdrawalAmountField.text = amountToDeduct.ToString("C2");
    }
    /// <summary>
    /// Does nothing if the card is already out or the ATM is not in Welcome, so repeated calls from
    /// Update start the animation once.
    /// </summary>
    public void EnabledAndInsertCard()
    {
        if (atmCard.activeSelf || currentState != ATMState.Welcome) { return;  }
        
        atmCard.SetActive(true);
        cardAnimator.SetBool(cardInsertParam, true);
    }
    /// <summary>
    /// The guard keeps a repeated call from re-entering EnterPin, which would clear a PIN being
    /// typed.
    /// </summary>
    public void CardInsertedSwitchToEnterPin()
    {
        if (currentState != ATMState.EnterPin) { ChangeATMState(ATMState.EnterPin); }
    }
    /// <summary>
    /// Withdraws the card at the end of a session (Balance, Failure, Success or Wait), or in
    /// Welcome when the ATM is not in use; any other state ignores the call.
    /// </summary>
    public void DisableCard()
    {
        if (currentState == ATMState.Balance || currentState == ATMState.Failure || 
            currentState == ATMState.Success || currentState == ATMState.Wait)
        {
            cardAnimator.SetBool(cardInsertParam, false);
            atmCard.SetActive(false);
        }
        else if (currentState==ATMState.Welcome && !inUse) 
        { 
            cardAnimator.SetBool(cardInsertParam, false);
            atmCard.SetActive(false);
        }
    }
    
    /// <summary>
    /// Most cases hide every screen, show their own screen plus the shared background, and record
    /// currentState; SelectScreen and Wait can refuse, leaving the state unchanged.
    /// </summary>
    public void ChangeATMState(ATMState newState)
    {
        switch (newState)
        {
            case ATMState.Welcome:
                SetAllScreensInactive();
                welcomeScreen.SetActive(true);
                welcomeScreenButton.SetActive(true);
                currentState = newState;
                break;

            case ATMState.EnterPin:
                SetAllScreensInactive();
                ResetPinField();
                pinScreen.SetActive(true);
                commonBGScreen.SetActive(true);
                currentState = newState;

                break;

            case ATMState.SelectScreen:
                // Without a full PIN the state and screens stay as they were.
                if (pinEntered)
                {
                    SetAllScreensInactive();
                    selectScreen.SetActive(true);
                    commonBGScreen.SetActive(true);
                    currentState = newState;
                }
                break;

            case ATMState.TypeOfAccount:
                SetAllScreensInactive();
                accountTypeScreen.SetActive(true);
                commonBGScreen.SetActive(true);
                currentState = newState;
                break;

            case ATMState.Withdrawal:
                SetAllScreensInactive();
                /* reset amount to $0.0 since it will start withdrawal screen*/
                withdrawalAmountField.text = "$0.0"; amountToDeduct = 0f;
                withdrawalScreen.SetActive(true);
                commonBGScreen.SetActive(true);
                currentState = newState;
                break;

            case ATMState.Wait:
                // A zero total shows a warning and then re-enters Withdrawal; the early return
                // skips the state update, so the state stays Withdrawal meanwhile.
                if (amountToDeduct == 0f)
                {
                    StartCoroutine(DisplayMessage(messageDisplayTime, zeroEntryWarningScreen,
                                        () => { withdrawalAmountField.text = "$0.0"; 
                    ChangeATMState(ATMState.Withdrawal); }));
                    return;
                }

                SetAllScreensInactive();
                waitScreen.SetActive(true);
                commonBGScreen.SetActive(true);
                currentState = newState;

                // Funds are checked here, before any deduction: a 4355.71 balance covers 1000, so
                // Success follows after withdrawalProcessingTime, while a total above the balance
                // leads to Failure after onFailureTime.
                if (playerBalance >= amountToDeduct) 
                { 
                    atmAudioSource.clip = processingSound;
                    atmAudioSource.PlayOneShot(processingSound);
                    StartCoroutine(ReturnToState(withdrawalProcessingTime, ATMState.Success, null)); 
                }
                else { StartCoroutine(ReturnToState(onFailureTime, ATMState.Failure, null)); }
                break;

            // The looping beep keeps playing until OnClickingBankNotes stops it. The deduction
            // runs on every entry to this state, using whatever amountToDeduct holds at that
            // moment.
            case ATMState.Success:
                atmAudioSource.loop = true;
                atmAudioSource.clip = cashReadyBeepSound;
                atmAudioSource.Play();
                SetAllScreensInactive();
                dispensedCash.SetActive(true);
                successBalanceField.text = "";
                DeductMoneyFromAccount();
                successBalanceField.text += playerBalance.ToString("C2");
                successScreen.SetActive(true);
                commonBGScreen.SetActive(true);
                currentState = newState;
                break;

            case ATMState.Failure:
                SetAllScreensInactive();
                failureScreen.SetActive(true);
                commonBGScreen.SetActive(true);
                currentState = newState;
                // Waits withdrawalProcessingTime before returning; the callback runs before the
                // Welcome change, so it hands the camera back only if the card is still visible
                // and nothing else has already reached Welcome.
                StartCoroutine(ReturnToState(withdrawalProcessingTime, ATMState.Welcome, () =>
                {
                    if ((atmCard.activeSelf) && (currentState != ATMState.Welcome))
                    { atmCamera.SwitchBackToPlayer(); }
                }));
                break;

            case ATMState.Balance:
                
                enquiryBalanceField.text = "";
                enquiryBalanceField.text = playerBalance.ToString("C2");
                balanceScreen.SetActive(true);
                commonBGScreen.SetActive(true);
                currentState = newState;
                // Returns to Welcome after waitAfterDisplayingBalance, giving the camera back
                // under the same check as Failure.
                StartCoroutine(ReturnToState(waitAfterDisplayingBalance, ATMState.Welcome, () =>
                {
                    if ((atmCard.activeSelf) && (currentState != ATMState.Welcome))
                    { atmCamera.SwitchBackToPlayer(); }
                }));
                break;

            default:
                Debug.LogError("Unknown ATM state.");
                break;
        }
    }
    
    /* 
     * Call the method when Success state by setting state to success below */
    private void DeductMoneyFromAccount() { playerBalance -= amountToDeduct; }

    /// <summary>
    /// Waits, runs the callback, hides every screen, then changes state; the coroutine is not
    /// cancelled by later transitions, so it fires even if the state has moved on.
    /// </summary>
    private IEnumerator ReturnToState(float afterSeconds, ATMState newState, Action callback)
    {
        yield return new WaitForSeconds(afterSeconds);
        callback?.Invoke(); SetAllScreensInactive(); ChangeATMState(newState);
    }
    
    /// <summary>
    /// Shows an overlay without changing currentState, hides it after the delay, then runs the
    /// callback; the Withdrawal warnings use the callback to re-enter Withdrawal.
    /// </summary>
    private IEnumerator DisplayMessage(float forSeconds, GameObject messageGameobject, Action callback)
    {
        messageGameobject.SetActive(true);
        yield return new WaitForSeconds(forSeconds);
        messageGameobject.SetActive(false);
        callback?.Invoke();
    }

    /// <summary>
    /// Covers the state screens and two warning overlays; serviceNotAvailableScreen is not
    /// included, so it disappears only when its own DisplayMessage ends.
    /// </summary>
    private void SetAllScreensInactive()
    {
        welcomeScreen.SetActive(false); welcomeScreenButton.SetActive(false);
        commonBGScreen.SetActive(false); pinScreen.SetActive(false);
        selectScreen.SetActive(false); accountTypeScreen.SetActive(false);
        withdrawalScreen.SetActive(false);
        waitScreen.SetActive(false); successScreen.SetActive(false);
        failureScreen.SetActive(false); balanceScreen.SetActive(false);
        maxLimitWarningScreen.SetActive(false); zeroEntryWarningScreen.SetActive(false);
    }

    /// <summary>
    /// Parameterless entry points into ChangeATMState, one per state, for UI events that call a
    /// method with no argument.
    /// </summary>
    public void GoToWelcomeState() { ChangeATMState(ATMState.Welcome); }
    public void GoToEnterPinState() { ChangeATMState(ATMState.EnterPin); }
    public void GoToSelectScreenState() { ChangeATMState(ATMState.SelectScreen); }
    public void GoToTypeOfAccountState() { ChangeATMState(ATMState.TypeOfAccount); }
    public void GoToWithdrawalState() { ChangeATMState(ATMState.Withdrawal); }
    public void GoToWaitState() { ChangeATMState(ATMState.Wait); }
    public void GoToSuccessState() { ChangeATMState(ATMState.Success); }
    public void GoToFailureState() { ChangeATMState(ATMState.Failure); }
    public void GoToBalanceState() { ChangeATMState(ATMState.Balance); }
}
