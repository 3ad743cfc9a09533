/*
 * Runs a timed typing test over a paragraph of random words. Each frame, letters, spaces and
 * backspaces are read straight from Input and scored into a TMP input field, which serves only as
 * a display. Enter moves the round from Start to Play through StartGame. EndGame moves Play to
 * Score when the timer runs out or, if allowed, when every generated character has been answered.
 * RestartGame and FreshStart return to Start, and inTransition blocks re-entry during the
 * coroutine delays. Scoring state is kept in currentCharIndex, the two counts and lastScoredText,
 * which must change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class TypeMasterManager : MonoBehaviour
{
    /// <summary>
    /// Update runs the countdown and reads keys only in Play. Enter in Play or Score restarts the
    /// round, and Enter in Start begins one.
    /// </summary>
    private enum State
    {
        Start,
        Play,
        Score
    }

    [SerializeField] private State state;
  [SerializeField] private ComputerManager  computerManager;

    #region Time

    [Header("Time")]
    [SerializeField]
    private float timer;
    [SerializeField]
    private float roundTimeLimit = 30f;
    [SerializeField]
    private float defaultRoundTimeLimit = 30f;
    [SerializeField] private float scoreMenuTransitionTime = 1f;
    [SerializeField] private float onRestartTransitionTime = 1f;

    #endregion

    #region UI Elements
    [Header("UI")]
    [SerializeField]
    private GameObject  typeMasterWindow;
    [SerializeField]
    private TMP_InputField playerInputField;
    [SerializeField]
private TMP_Text playerInputText;
    [SerializeField]
    private TMP_Text playerPlaceholderText;
    [SerializeField]
    private TMP_Text timerText;
    [SerializeField]
    private Button newTestButton;
    /// <summary>
    /// Each scored keystroke increments one of these counts along with currentCharIndex. A
    /// backspace decrements the count that the removed entry belonged to.
    /// </summary>
    public int correctCharCount;
    public int incorrectCharCount;

    #endregion

    #region For generation of text

    [SerializeField]
    private TMP_Text generatedText;

    /// <summary>
    /// Index into generatedText.text of the next character the player must type.
    /// </summary>
    public int currentCharIndex;

    /// <summary>
    /// Cached paragraph length. The round ends once the two counts together reach it, but only
    /// while allowGameoverByLength is set.
    /// </summary>
    public int generatedTextLength;

    public int generatedWordsCount;
    public int playerInputTextLength;
    public int playerInputFieldTextLength;
    [Header("Menus")]
    [SerializeField] private GameObject[] startMenuItems = new GameObject[2];
    [SerializeField] private GameObject[] endMenuItems;
    #endregion
    #region Game Controls

    public bool allowGameoverByLength;
    public bool canPlay;
    public bool gameStarted;
    #endregion
    #region Randomization
 [Header("Random Text")]
    [SerializeField]
    private List<string> randomWords = new List<string>
    {
        "apple", "bacon", "cake", "dog", "eagle", "frog", "grape",
        "house", "igloo", "jelly", "kite", "lamp", "mouse", "nest",
        "ocean", "piano", "queen", "rope", "snake", "table", "umbrella",
        "vase", "whale", "xray", "yarn", "zebra", "button", "cloud",
        "drive", "error", "focus", "globe", "heart", "index", "jungle",
        "kneel", "lizard", "monkey", "night", "orange", "puzzle",
        "quilt", "river", "storm", "tiger", "unity", "vivid", "water",
        "xylophone", "yummy", "zeal", "brown", "clock", "dream",
        "enter", "flame", "green", "honey", "inner", "joker", "knife",
        "laser", "magic", "ninja", "oasis", "pizza", "quack", "rider",
        "storm", "teeth", "urban", "voice", "wrist", "xerox", "yodel",
        "zesty", "amber", "blaze", "crisp", "dance", "eager", "flock",
        "glory", "humor", "ivory", "jumpy", "koala", "lunar", "moose",
        "neon", "olive", "petal", "quest", "rebel", "shark", "twist",
        "ultra", "valid", "windy", "xenon", "youth", "zippy"
    };

    #endregion
    #region Colors

    [Header("Colors")]
    [SerializeField]
    private float redColorOnReaching = 10f;
    [SerializeField]
    private Color timerColorOnStart = new Color(0.6933998f, 0.8490566f, 0.5420078f);
    [SerializeField]
    private Color timerColorNearEnd = new Color(0.8745098f, 0.4156863f, 0.3333333f);
    [SerializeField]
    private Color timerColorOnEnd;
    [SerializeField] private Color correctCharacterInputColor = Color.white;
    [SerializeField] private Color incorrectCharacterInputColor = Color.red;
    public bool roundEndedBecauseOfTimer = false;
    public bool roundEndedBecauseOfCharacters = false;
    /// <summary>
    /// Set while EndGameCoroutine or RestartGameCoroutine is waiting. EndGame, RestartGame and
    /// StartGame all return early while it is set.
    /// </summary>
    public bool inTransition;
    private bool backspaceKeyDown;
    /// <summary>
    /// Set when a letter, space or backspace is read, and cleared by KeyHoldTimeoutCoroutine.
    /// Because of this, holding a key scores it once instead of every frame.
    /// </summary>
    public bool keyHeld;

    #endregion
    #region Input

    private KeyCode lastKeyPressed;
    [SerializeField]
    private float keyTimeoutPeriod = 0.5f;
    public bool keyTimeOut;
    /// <summary>
    /// Field text as last written by scoring. HandleBackspace restores it first, so anything the
    /// field changed on its own is discarded before an entry is removed.
    /// </summary>
    private string lastScoredText = "";
    #endregion

    [Header("For score")]
    private float startTime;
    private float endTime;
    [SerializeField]
    private TextMeshProUGUI wpmText, accuracyText, ratioText;

    /// <summary>
    /// The word count of paragraph generated. Higher number means longer game.
    /// </summary>
    [SerializeField]
    private int generatedTextWordCount = 100;

    private void Start()
    {
        FreshStart();
    }

    private void Update()
    {
        // Enter is read only while canPlay is set. During a transition, both RestartGame and
        // StartGame return without effect.
        if (Input.GetKeyDown(KeyCode.Return)&&canPlay)
        {
            if (state == State.Play || state == State.Score)
            {
                RestartGame();

            }
            else
            {
                StartGame();
            }
        }
       
         if (state==State.Play)
        {

            #region Time Controls
            // When the timer reaches zero it is clamped to 0, and EndGame switches the state to
            // Score synchronously in the same frame, which stops the countdown.
            timer -= Time.deltaTime;
            timerText.text = timer.ToString("00");
            if (timer <= redColorOnReaching)
            {
                timerText.color = timerColorNearEnd;
            }
            if (timer <= 0f)
            {
                roundEndedBecauseOfTimer = true;
                timer = 0f;
                timerText.text = "00";
                timerText.color = timerColorOnEnd;
                EndGame();
            }
            #endregion


            playerInputTextLength = playerInputText.text.Length;
            playerInputFieldTextLength = playerInputField.text.Length;

            // Example: for a 10-character paragraph, the tenth scored keystroke, right or wrong,
            // makes the sum 10. Because this check runs before key handling, the round ends on the
            // following Update.
            if (correctCharCount + incorrectCharCount == generatedTextLength&&allowGameoverByLength)
            {
                roundEndedBecauseOfCharacters = true;
                timerText.color = timerColorOnEnd;
                EndGame();
            }

            // A new key is read only after the previous one has timed out and been released.
            // GetPressedKey returns only a letter, Space, Backspace or None.
            if (!keyHeld)
            {
                KeyCode pressedKey = GetPressedKey();
                if (pressedKey != KeyCode.None)
                {
                    keyHeld = true;
                    // The field is disabled while the key is down so it cannot apply edits of its
                    // own; the timeout coroutine enables it again.
                    if (pressedKey == KeyCode.Backspace && !keyTimeOut)
                    {
                        HandleBackspace();
                        DisableAbilityToType(playerInputField);
                        lastKeyPressed = pressedKey;
                        StartCoroutine(KeyHoldTimeoutCoroutine());
                    }
                  // Backspace maps to an empty string here, so at most one of the two scoring
                  // branches runs for a given key.
                  string pressedKeyStr=    GetPressedAlphabetKeyLowered(pressedKey);
                    if (pressedKeyStr != string.Empty && !keyTimeOut)
                    {
                        HandleTypedCharacter(pressedKeyStr);

                        DisableAbilityToType(playerInputField);
                        lastKeyPressed = pressedKey;
                        StartCoroutine(KeyHoldTimeoutCoroutine());
                    }
                }
            }
            else
            {
                bool isKeyUp = Input.GetKeyUp(lastKeyPressed);
            }
         }
    }

    /// <summary>
    /// The opening guard stops a second coroutine from starting while one is running. After
    /// keyTimeoutPeriod the coroutine waits until no key at all is down. It then restores typing
    /// only if the round is still in Play, and clears the key state so Update can read the next
    /// key.
    /// </summary>
    private IEnumerator KeyHoldTimeoutCoroutine()
    {
        if (keyTimeOut) yield break;
        DisableAbilityToType(playerInputField);
        keyTimeOut = true;
        yield return new WaitForSeconds(keyTimeoutPeriod);
        while (Input.anyKey)
        {
            yield return null;
        }

        if (state == State.Play)
            AllowTypingAndFocusInputField(playerInputField);
        lastKeyPressed = KeyCode.None;
        keyHeld = false;
        keyTimeOut = false;
    }



    /// <summary>
    /// Scores one key against generatedText at currentCharIndex. The field's last character is
    /// removed before the new entry is appended. A match appends the required character itself. A
    /// miss appends the required character wrapped in red color markup, so the display shows what
    /// should have been typed: required 'a' with 's' pressed appends
    /// &lt;color=#FF0000&gt;a&lt;/color&gt; and adds one to incorrectCharCount.
    /// </summary>
    private void HandleTypedCharacter(string pressedKey)
    {
        if (!canPlay) return;
        string requiredChar = generatedText.text[currentCharIndex].ToString();
        Debug.Log("Required: " + requiredChar);
        Debug.Log("Pressed: " + pressedKey);
        string newText = playerInputField.text;
        if (pressedKey == requiredChar)
        {
           
            if (playerInputField.text.Length > 0)
            {
                playerInputField.text = playerInputField.text.Remove(playerInputField.text.Length - 1);
                Debug.Log("CORRECT . Player input text AFTER removing:" + playerInputField.text);
            }

            newText = playerInputField.text;
            newText += requiredChar;
            correctCharCount++;
        }
        else
        {
            Debug.Log("INCORRECT . Player input text:" + playerInputField.text);
            if (playerInputField.text.Length > 0)
            {
                playerInputField.text = playerInputField.text.Remove(playerInputField.text.Length - 1);
                Debug.Log("INCORRECT . Player input text AFTER removing:" + playerInputField.text);

            }
            newText = playerInputField.text;
            newText = newText  + $"<color=#FF0000>{requiredChar}</color>";
            incorrectCharCount++;
        }


        playerInputField.text = newText;
        // Keeps the backspace baseline in step with what scoring wrote.
        lastScoredText = newText;
        currentCharIndex++;

    }

    /// <summary>
    /// Undoes the latest scored entry. The field is first reset to lastScoredText. If
    /// playerInputText is shorter than two characters, nothing else changes. Otherwise a correct
    /// entry loses one character and an incorrect entry loses its whole markup block, and the
    /// matching count and currentCharIndex each step back by one.
    /// </summary>
    private void HandleBackspace()
    {
        if(!canPlay)return;
        playerInputField.text = lastScoredText;
        Debug.Log("Field " + playerInputField.text.Length.ToString());
        Debug.Log("Actual text " + playerInputText.text.Length.ToString());
        if (playerInputText.text.Length < 2)
        {
            Debug.Log("Pressed: BACKSPACE. But input text field length is less than 2");
            return;
        }
            Debug.Log("Pressed: BACKSPACE. removing character");
        if (CheckIfLastInputWasCorrect())
        {
            {
                playerInputField.text = playerInputField.text.Remove(playerInputField.text.Length - 1);
                correctCharCount--;



            }
        }
        else
        {    //The number of characters in the incorrect input string to be removed. (effectively looking up <color=#FF0000> + x + </color> which is 24 character replacement
            int charactersToRemove = 24;
             Debug.Log("Before removal : " + playerInputField.text);
            playerInputField.text = playerInputField.text.Substring(0, playerInputField.text.Length - charactersToRemove);
             Debug.Log("After removal : " + playerInputField.text);
            incorrectCharCount--;
        }

        // Clamped at zero so the index never goes negative.
        currentCharIndex = Mathf.Max(currentCharIndex - 1, 0);
        lastScoredText = playerInputField.text;
    }

    /// <summary>
    /// Compares the field's last character with the generated character just before
    /// currentCharIndex. Generated text holds only letters and spaces, while an incorrect entry
    /// always ends with the '&gt;' of its closing tag, so an incorrect entry reads as false. This
    /// needs currentCharIndex of at least 1 and a non-empty field.
    /// </summary>
    private bool CheckIfLastInputWasCorrect()
    {    // Get the required characters
        char requiredChar = generatedText.text[currentCharIndex -1];

        // Get the last character from the Input Field text
        char lastPressedChar = playerInputField.text[playerInputField.text.Length - 1];


        // Compare the last character with the required character
        if (requiredChar == lastPressedChar)
        {
            Debug.Log("Last required : " + requiredChar + " last pressed: " + lastPressedChar + "Last pressed was CORRECT");
            return true;

        }
        else
        {
            Debug.Log("Last required : " + requiredChar + " last pressed: " + lastPressedChar + "Last pressed was INCORRECT");
            return false;

        }
    }

    /// <summary>
    /// True if any letter key went down this frame. It scans every KeyCode value on each call.
    /// </summary>
    public bool IsAlphabetKeyPressed()
    {
        foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
        {
            if (Input.GetKeyDown(key))
            {
                if (key >= KeyCode.A && key <= KeyCode.Z)
                {
                    return true;
                }
            }
        }
        return false;
    }

   /// <summary>
   /// Maps KeyCode.A through Z to lowercase letters, so KeyCode.G gives "g", and maps Space to a
   /// single space. Every other key, None included, gives an empty string, which Update treats as
   /// no character.
   /// </summary>
   public string GetPressedAlphabetKeyLowered(KeyCode key)
    {
        if (key == KeyCode.None) return "";
        if (key >= KeyCode.A && key <= KeyCode.Z)
        {
            return key.ToString().ToLower();
        }
        if(key == KeyCode.Space)
        {return " ";}
        return string.Empty;
    }

    /// <summary>
    /// Returns the first held key in KeyCode order. If that key is not a letter, space or backspace, the
    /// result is None even when a letter is also held.
    /// </summary>
    private KeyCode GetPressedKey()
    {
        foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
        {
            // A held Control or Command key blocks all input, so shortcuts never score a
            // character.
            if(Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)|| Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
            {
                return KeyCode.None;
            }
            // KeyCode values run Backspace, Space, then A to Z, and modifiers such as Shift come
            // after them. As a result, Shift plus a letter still yields the letter, while a held
            // Tab or Return, whose values are lower, yields None.
            if (Input.GetKey(key))
            {
                if (key >= KeyCode.A && key <= KeyCode.Z)
                {
                    return key;
                }
                if (key == KeyCode.Space)
                {
                    return key;
                }
                if (key == KeyCode.Backspace)
                {
                    return key;
                }
                return KeyCode.None;
            }
        }
        return KeyCode.None;
    }


    /// <summary>
    /// Refocuses the field only during Play, so the start and score screens stay non-typable.
    /// OnEnable calls this, so re-enabling the object restores play.
    /// </summary>
    public void EnableGame()
    {
        canPlay = true;
        if(state==State.Play)
        AllowTypingAndFocusInputField(playerInputField);
    }
    private void OnEnable()
    {
        EnableGame();
    }

    /// <summary>
    /// Clears canPlay, which the Enter check and both scoring methods test, and deactivates the
    /// field.
    /// </summary>
    public void DisableGame()
    {
        canPlay = false;
        DisableAbilityToType(playerInputField);
    }
    private void OnDisable()
    {
        DisableGame();
    }

    /// <summary>
    /// Re-enabling is refused while computerManager reports istypeMasterWindowOpen as true.
    /// </summary>
    public void ToggleGame()
    {
        if (canPlay)
        {
            DisableGame();
        }
        else
        {
            if (computerManager.istypeMasterWindowOpen==false)
            {
                EnableGame();
            }
        }
    }

    /// <summary>
    /// Called from Update when the timer or the length check ends the round. inTransition turns
    /// repeat calls into no-ops until the score screen appears.
    /// </summary>
    private void EndGame()
    {
        if(inTransition) return;
        inTransition = true;
        endTime = Time.time;
        
        StartCoroutine(EndGameCoroutine());
    }

    /// <summary>
    /// State becomes Score before the wait, so Update stops the timer and key reading at once. The
    /// end menu and results appear after scoreMenuTransitionTime.
    /// </summary>
    private IEnumerator EndGameCoroutine()
    {
        gameStarted = false;
        DisableAbilityToType(playerInputField);
        state = State.Score;
        yield return new WaitForSeconds(scoreMenuTransitionTime);
        inTransition = false;
        EnableEndMenuItems();
        DisplayResults();
    }

    /// <summary>
    /// Resets the timer, counters and scored text, focuses the field and generates a fresh
    /// paragraph, which also refreshes generatedTextLength. Ignored while a round is running or a
    /// transition is pending.
    /// </summary>
    public void StartGame()
    {
        if (gameStarted||inTransition) return;
     
        gameStarted = true;
        state = State.Play;
        timer = roundTimeLimit;
        timerText.color = timerColorOnStart;
        timerText.text = timer.ToString("00");
        startTime = Time.time;
        playerPlaceholderText.text = "";
        playerInputField.text = "";
        lastScoredText = "";
        correctCharCount = 0;
        incorrectCharCount = 0;
        currentCharIndex = 0;
     AllowTypingAndFocusInputField(playerInputField);

        GenerateRandomText();

        DisableEndMenuItems();
        DisableStartMenuItems();
    }

    /// <summary>
    /// If a round was running, the timer is marked with the end color before the coroutine takes
    /// over.
    /// </summary>
    public void RestartGame()
    {
     if(inTransition) return;
        DeselectButton(newTestButton);
        inTransition = true;

        if (state == State.Play)
        {
            timerText.color = timerColorOnEnd;
        }
        
        StartCoroutine(RestartGameCoroutine());
    }

    /// <summary>
    /// Setting the state to Start before the wait halts the countdown immediately. After
    /// onRestartTransitionTime the round is reset, typing stays disabled and the start menu
    /// returns, so Enter is needed to play again.
    /// </summary>
    private IEnumerator RestartGameCoroutine()
    {
        gameStarted = false;
        state = State.Start;
        yield return new WaitForSeconds(onRestartTransitionTime);
        inTransition = false;
        timer = roundTimeLimit;
        timerText.color = timerColorOnStart;
        timerText.text = timer.ToString("00");
        playerPlaceholderText.text = "";
        playerInputField.text = "";
        correctCharCount = 0;
        incorrectCharCount = 0;
        currentCharIndex = 0;
        DisableAbilityToType(playerInputField);

        GenerateRandomText();

        DisableEndMenuItems();
        EnableStartMenuItems();
    }

    /// <summary>
    /// Initial setup from Start: the same reset as a restart, but with no delay and with
    /// inTransition explicitly cleared.
    /// </summary>
    private void FreshStart()
    {
        gameStarted = false;
        inTransition = false;
        state = State.Start;
        timer = roundTimeLimit;
        timerText.color = timerColorOnStart;
        timerText.text = timer.ToString("00");
        playerPlaceholderText.text = "";
        playerInputField.text = "";
        correctCharCount = 0;
        incorrectCharCount = 0;
        currentCharIndex = 0;
        DisableAbilityToType(playerInputField);

        GenerateRandomText();

        DisableEndMenuItems();
        EnableStartMenuItems();
    }


    #region Input Field Typing Controls
    /// <summary>
    /// The field is made interactable before it is selected and activated. The caret is then moved
    /// to the end so typing continues after the scored text.
    /// </summary>
    public void AllowTypingAndFocusInputField(TMP_InputField inputField)
    {
        inputField.interactable = true;
        inputField.Select();
      inputField.ActivateInputField();
        inputField.caretPosition = inputField.text.Length;


    }

    /// <summary>
    /// Click hook: it does nothing outside Play.
    /// </summary>
    public void AutoFocusOnClickIfInPlayState()
    {
        if (state != State.Play) return;
        AllowTypingAndFocusInputField(playerInputField);
    }
    public void DisableAbilityToType(TMP_InputField inputField)
    {
        inputField.DeactivateInputField();
        inputField.interactable = false;
    }
    #endregion
    #region RandomText Generation
    /// <summary>
    /// Regenerates the paragraph and caches its length for the length-based end check.
    /// </summary>
    public void GenerateRandomText()
    {
        generatedWordsCount = generatedTextWordCount;
        generatedText.text = GenerateRandomParagraph(generatedTextWordCount);
        generatedTextLength = generatedText.text.Length;
    }

    /// <summary>
    /// Picks wordsCount words from randomWords, with repeats allowed, and joins them with single
    /// spaces and no trailing space. For three words the result could be "dog apple dog". Zero
    /// words gives an empty string. A new System.Random is created on every call.
    /// </summary>
    public string GenerateRandomParagraph( int wordsCount)
    {
        
        StringBuilder paragraph = new StringBuilder();
        System.Random random = new System.Random();

        for (int i = 0; i < wordsCount; i++)
        {
            string randomWord = randomWords[random.Next(randomWords.Count)];
            paragraph.Append(randomWord);
            if (i < wordsCount - 1)
            {
                paragraph.Append(" ");
            }
        }

        return paragraph.ToString();
    }
    /// <summary>
    /// Returns null for null input instead of calling ToLower on it.
    /// </summary>
    public string ConvertToLowercase(string input)
    {
        // Ensure the input is not null
        if (input == null)
        {
            return null;
        }

        // Return the lowercase version of the input string
        return input.ToLower();
    }



    #endregion


    #region MenuItems


    /// <summary>
    /// Start menu items are hidden by StartGame and shown again by RestartGameCoroutine and
    /// FreshStart; end menu items appear only after EndGameCoroutine's delay.
    /// </summary>
    private void DisableStartMenuItems()
    {
        foreach (GameObject startMenuObject in startMenuItems)
        {
            startMenuObject.SetActive(false);
        }
    }

    private void EnableStartMenuItems()
    {
        foreach (GameObject startMenuObject in startMenuItems)
        {
            startMenuObject.SetActive(true);
        }
    }
    private void DisableEndMenuItems()
    {
        foreach (GameObject endMenuObject in endMenuItems)
        {
            endMenuObject.SetActive(false);
        }
    }
    private void EnableEndMenuItems()
    {
        foreach (GameObject endMenuObject in endMenuItems)
        {
            endMenuObject.SetActive(true);
        }
    }
    #endregion


    public void DeselectButton(Button button)
    {
        button.navigation = new Navigation { mode = Navigation.Mode.None };

        // Re-enable the button navigation
        button.navigation = Navigation.defaultNavigation;

    }

    /// <summary>
    /// Time taken is the limit minus the time left, so a round that ran out counts 30 seconds with
    /// the default limit. Words are counted by splitting the field text on spaces, with markup
    /// included. Example: 15 words in 30 seconds gives 30 WPM.
    /// </summary>
    private void DisplayResults()
    {
       
        // Calculate final score metrics
        float timeTaken = roundTimeLimit - timer;
     
        int wordsTyped = playerInputField.text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Length;

        int wpm = 0;
        if (wordsTyped > 0 && timeTaken > 0)
        {
            wpm = Mathf.RoundToInt((wordsTyped / timeTaken) * 60);
        }

        // Example: 45 correct and 5 incorrect give 90% accuracy and a ratio of 45/5. When nothing
        // was typed, accuracy is 0, which avoids dividing by zero.
        int accuracy = correctCharCount + incorrectCharCount > 0 ? Mathf.RoundToInt((float)correctCharCount / (correctCharCount + incorrectCharCount) * 100) : 0;
        // Set the UI texts
        wpmText.text = wpm.ToString();
        accuracyText.text = accuracy.ToString() + "%";
        ratioText.text = correctCharCount + "/" + incorrectCharCount;
    }
}
