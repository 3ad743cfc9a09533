/*
 * Shows a chain of intro subtitle texts, one at a time. Each link hides its own text in Start and
 * is shown by ShowText. It then moves to nextText after the player presses and releases any key,
 * or after autoNextTime seconds, whichever comes first. When there is no next link, every object
 * tagged IntroSubText has its text hidden. Moving on disables the component so it stops reading
 * input.
 */
using TMPro;
using UnityEngine;

public class introSubChain : MonoBehaviour
{
    TextMeshProUGUI textComp;
    bool textOpened = false;
    bool holdingDown = false;
    public float autoNextTime = 60f;
    public bool canSkip = true;
    public bool startSceneAfterThis = false;
    public bool clearTextsBefore;
    public GameObject[] storySubTexts;
    [SerializeField]
    GameObject nextText; //the next text to be shown
    bool nexted;

    void Start()
    {
        textComp = gameObject.GetComponent<TextMeshProUGUI>();
        // These objects are collected in Start, so clearTextsBefore and the final hide only work
        // if Start ran before ShowText.
        storySubTexts = GameObject.FindGameObjectsWithTag("IntroSubText");
        textComp.enabled = false;
    }

    void Update()
    {
        if(textOpened)
        {
            //simulate holding down vs clicking
            if(Input.anyKey)
            {
                // A press only sets holdingDown; the advance happens on the first frame with no
                // key or button down, so a click acts on release.
                holdingDown = true;
            }

            if(canSkip && !Input.anyKey && holdingDown)
            {
                NextText();
                holdingDown = false;
            }
        }
    }

    public void ShowText()
    {
        if (clearTextsBefore)
        {
            foreach (GameObject obj in storySubTexts)
            {
                obj.GetComponent<TextMeshProUGUI>().enabled = false;
            }
        }

        textComp.enabled = true;
        textOpened = true;
        // The timer keeps running after the component is disabled, because disabling a
        // MonoBehaviour does not stop its coroutines; the nexted flag prevents a second advance.
        StartCoroutine(autoNext());
    }

    System.Collections.IEnumerator autoNext()
    {
        yield return new WaitForSeconds(autoNextTime);
        if (!nexted)
        { 
            NextText();
        } 
    }

    void NextText()
    {
        // Only the next link is shown. This link's text stays visible until a later link with
        // clearTextsBefore, or the end of the chain, hides it.
        if (nextText)
        {
            nextText.GetComponent<introSubChain>().ShowText();
        }
        else
        {
            foreach(GameObject obj in storySubTexts)
            {
                obj.GetComponent<TextMeshProUGUI>().enabled = false;
            }
        }

        //turning off this script to disable update calls
        gameObject.GetComponent<introSubChain>().enabled = false;
        nexted = true;
    }
}
