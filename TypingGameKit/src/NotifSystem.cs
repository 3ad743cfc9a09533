/*
 * Reveals chat messages on a phone, grouped per character into batches of message GameObjects.
 * Start hides every message. A notification call waits half a second, writes the sender and count
 * text, activates the batch, pulses the notification and plays a sound. If phone.isPaused it then
 * runs LoadReply; otherwise it sets the batch's pendingReply flag, which OpenPhone later clears,
 * and OpenPhone replays loadReplyOneByOne batches one message at a time. Characters and batches
 * are addressed by list index throughout, so both indexes must be in range.
 */
using Lean.Gui;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class BatchOfMessages
{
    /// <summary>
    /// The GameObjects revealed for this batch; LoadReplyOneByOne reads index 0 first, so that path
    /// needs at least one entry.
    /// </summary>
    public List<GameObject> message;
    public bool replyBatch;
    /// <summary>
    /// Set when a notification arrives while the phone is not paused, and cleared by OpenPhone.
    /// </summary>
    public bool pendingReply = false;
    /// <summary>
    /// Makes OpenPhone replay the batch through LoadReplyOneByOne instead of only clearing the
    /// flag.
    /// </summary>
    public bool loadReplyOneByOne = false;
    /// <summary>
    /// In LoadReplyOneByOne, plays the not-delivered sound for messages whose name contains
    /// "Player" and skips the sent sound for every message.
    /// </summary>
    public bool notDeliveredBatch;

    /// <summary>
    /// Feeds only the notification count text and is not checked against message.Count.
    /// </summary>
    public int numberOfMessages;
    /// <summary>
    /// After a reply loads, timeTillNext seconds are passed to NextText.
    /// </summary>
    public bool nextInSomeTime;
    public float timeTillNext;
}

[System.Serializable]
public class Character
{
    public enum CharacterName
    {
        Nora,
        Michael,
        Brian,
        bffs,
        Rick
    }
    public CharacterName characterName;
    public string characterNameString;
    /// <summary>
    /// Moved to the front with LastSibling whenever one of its batches is revealed.
    /// </summary>
    public setAsLastSibling characterPanel;
    public List<BatchOfMessages> batches;
}

[System.Serializable]
public class OpenAtStart
{
    public List<GameObject> messages;
}

public class NotifSystem : MonoBehaviour
{
    public Phone phone;

    public LeanPulse notif;
    public Text senderNameText;
    public Text notificationText;

    public LeanPulse notifRentACabin;
    public Text senderNameTextRentACabin;
    public Text notificationTextRentACabin;

    public AudioSource messageSentSFX;
    public AudioClip messageSentSound;

    public AudioSource notifSoundSFX;
    public AudioClip notifSound;

    public AudioSource messageNotDeliveredSFX;
    public AudioClip messageNotDeliveredSound;

    [SerializeField]
    public List<Character> characters;

    /// <summary>
    /// Holds only the batch index of the last loaded reply, not its character.
    /// </summary>
    int lastBatch;
    [SerializeField]
    public List<OpenAtStart> list;

    public void Start()
    {
        // Hides every message, so batches appear only through the notification and reply calls.
        foreach (Character character in characters)
        {
            foreach (BatchOfMessages batch in character.batches)
            {
                foreach (GameObject message in batch.message)
                {
                    message.gameObject.SetActive(false);
                }
            }
        }
    }

    //each time the phone is opened, its checks which notifications have not been triggered yet
    //and sets the ones that have been triggered to true
    //and finally, calls a routine LoadReplyOneByOne if can (this happens if the player had the phone open when characters were typing messages)
    public void OpenPhone()
    {

        int i = 0;
        foreach (Character character in characters)
        {
            foreach (BatchOfMessages batch in character.batches)
            {
                // The notification already activated the messages of a plain pending batch, so
                // only the flag is cleared.
                if (batch.pendingReply && !batch.loadReplyOneByOne)
                {
                    batch.pendingReply = false;
                }
                else if (batch.pendingReply && batch.loadReplyOneByOne)
                {
                    Debug.Log("LoadReplyOneByOne");
                    batch.pendingReply = false;
                    // IndexOf recovers both indexes; if the same object appears twice in a list,
                    // its first position is used.
                    LoadReplyOneByOne(characters.IndexOf(character), character.batches.IndexOf(batch));
                }

                i++;
            }
        }

    }

    //When the batch reply is triggered, opens the notification panel and play the sound (animation)
    //If the phone is already opened, deactivates the notification
    public void CreateNotif(int characterNumber, int batchNumber, string text = null)
    {
        // The local function reads text from the enclosing method rather than taking it as a
        // parameter.
        StartCoroutine(_CreateNotif(characterNumber, batchNumber));

        IEnumerator _CreateNotif(int characterNumber, int batchNumber)
        {
            yield return new WaitForSeconds(.5f);
            senderNameText.text = characters[characterNumber].characterNameString;
            if (text == null)
            {
                // Counts above one get the plural: 3 gives "3 Text Messages", while 1 and 0 give
                // "1 Text Message" and "0 Text Message".
                if (characters[characterNumber].batches[batchNumber].numberOfMessages > 1)
                {
                    notificationText.text = characters[characterNumber].batches[batchNumber].numberOfMessages.ToString() + " Text Messages";
                }
                else
                {
                    notificationText.text = characters[characterNumber].batches[batchNumber].numberOfMessages.ToString() + " Text Message";
                }
            }
            else
            {
                notificationText.text = text;
            }

            foreach (GameObject message in characters[characterNumber].batches[batchNumber].message)
            {
                message.SetActive(true);
            }

            notif.Pulse();
            NotifSFX();

            phone.ResetScroll();

            // While the phone is paused, LoadReply shows the batch again after another 1.2 seconds
            // with the sent sound; otherwise OpenPhone handles the batch later.
            if (phone.isPaused)
            {
                LoadReply(characterNumber, batchNumber);      
            }
            else
            {
                characters[characterNumber].batches[batchNumber].pendingReply = true;
            }

            characters[characterNumber].characterPanel.GetComponent<setAsLastSibling>().LastSibling();
        }
    }

    public void CreateNotifRentACabin(int characterNumber, int batchNumber, string text = null)
    {
        StartCoroutine(_CreateNotifRentACabin(characterNumber, batchNumber));

        IEnumerator _CreateNotifRentACabin(int characterNumber, int batchNumber)
        {
            yield return new WaitForSeconds(.5f);
            // Follows the same flow as CreateNotif on the rent-a-cabin notification, but plays no
            // notification sound, always uses the singular count text and calls LoadReply without
            // its sound.
            senderNameTextRentACabin.text = characters[characterNumber].characterNameString;
            if (text == null)
            {
                notificationTextRentACabin.text = characters[characterNumber].batches[batchNumber].numberOfMessages.ToString() + " Text Message";
            }
            else
            {
                notificationTextRentACabin.text = text;
            }

            foreach (GameObject message in characters[characterNumber].batches[batchNumber].message)
            {
                message.SetActive(true);
            }

            notifRentACabin.Pulse();

            phone.ResetScroll();

            if (phone.isPaused)
            {
                LoadReply(characterNumber, batchNumber, false);
            }
            else
            {
                characters[characterNumber].batches[batchNumber].pendingReply = true;
            }

            characters[characterNumber].characterPanel.GetComponent<setAsLastSibling>().LastSibling();
        }
    }

    //from talking to someone
    //when a phone call is sent in the beginning, send a message to the player
    public void FakeNotif(string text)
    {
        StartCoroutine(_FakeNotif(text));

        IEnumerator _FakeNotif(string text)
        {
            yield return new WaitForSeconds(.5f);
            // Uses a fixed sender name and touches no batch, so nothing is marked pending.
            senderNameText.text = "Kayla Nelson";
            notificationText.text = text;
            notif.GetComponent<LeanPulse>().Pulse();
            NotifSFX();
        }
    }

    //USED TO MAKE NEW BATCHES RIGHT AT THE START OF THE GAME ON THE PHONE NOTIFICATION
    public void CreateNewNotif(int characterNumber, int batchNumber)
    {
        StartCoroutine(_CreateNewNotif(characterNumber, batchNumber));

        IEnumerator _CreateNewNotif(int characterNumber, int batchNumber)
        {
            // Brings the panel forward before the half-second wait, while CreateNotif does this at
            // the end.
            characters[characterNumber].characterPanel.LastSibling();

            RectTransform rect = notif.GetComponent<RectTransform>();
            yield return new WaitForSeconds(.5f);
            // Writes through the NewNotif component on the notif object rather than through the
            // senderNameText and notificationText fields.
            notif.GetComponent<NewNotif>().senderNameText.text = characters[characterNumber].characterNameString;
            notif.GetComponent<NewNotif>().notificationText.text = characters[characterNumber].batches[batchNumber].numberOfMessages.ToString() + " Text Message";
            foreach (GameObject message in characters[characterNumber].batches[batchNumber].message)
            {
                message.SetActive(true);
            }
            notif.GetComponent<LeanPulse>().Pulse();
            NotifSFX();

            phone.ResetScroll();

            // While the phone is paused, nothing more is loaded for this batch.
            if (!phone.isPaused)
            {
                // Marks the batch after this one as pending, so batchNumber + 1 must exist for
                // that character.
                characters[characterNumber].batches[batchNumber + 1].pendingReply = true;
            }
        }
    }

    //Coroutine used to load messages one by one (usually when the phone is opened, to look as it was not pre-loaded)
    public void LoadReplyOneByOne(int characterNumber, int batchNumber)
    {
        StartCoroutine(_LoadReplyOneByOne(characterNumber, batchNumber));

        IEnumerator _LoadReplyOneByOne(int characterNumber, int batchNumber)
        {
            // After this 1.2-second wait the first message appears 0.5 seconds later, and each
            // next one after a random 0.1 to 0.5 seconds. A batch of three messages therefore
            // finishes between 0.7 and 1.5 seconds after the wait.
            yield return new WaitForSeconds(1.2f);

            characters[characterNumber].characterPanel.LastSibling();
            float timer = 0.5f;
            bool done = false;
            int messageValue = 0;

            while (!done)
            {
                // Counts down by frame time, and the yield below keeps it to one step per frame.
                timer -= Time.deltaTime;
                if (timer <= 0)
                {
                    timer = Random.Range(0.1f, .5f);

                    if (characters[characterNumber].batches[batchNumber].notDeliveredBatch && characters[characterNumber].batches[batchNumber].message[messageValue].name.Contains("Player"))
                    {
                        MessageNotDeliveredSFX();
                    }
                    characters[characterNumber].batches[batchNumber].message[messageValue].SetActive(true);
                    // Reaching the last index sets done, so the loop ends right after revealing
                    // that message.
                    if (messageValue == characters[characterNumber].batches[batchNumber].message.Count - 1)
                    {
                        done = true;
                    }
                    else
                    {
                        messageValue++;
                    }

                    phone.ResetScroll();

                    // Not-delivered batches play only the not-delivered sound above, and only for
                    // player messages.
                    if (!characters[characterNumber].batches[batchNumber].notDeliveredBatch)
                    {
                        MessageSentSFX();
                    }

                }
                yield return null;
            }

            if (characters[characterNumber].batches[batchNumber].nextInSomeTime)
            {
                NextText(characters[characterNumber].batches[batchNumber].timeTillNext);
            }
            lastBatch = batchNumber;

            characters[characterNumber].characterPanel.GetComponent<setAsLastSibling>().LastSibling();
        }
    }

    public void LoadReply(int characterNumber, int batchNumber, bool playsfx = true)
    {
        // The local function reads playsfx from the enclosing method.
        StartCoroutine(_LoadReply(characterNumber, batchNumber));

        IEnumerator _LoadReply(int characterNumber, int batchNumber)
        {
            yield return new WaitForSeconds(1.2f);

            characters[characterNumber].characterPanel.LastSibling();
            
                // Unlike LoadReplyOneByOne, the whole batch appears at once with a single sent
                // sound.
                foreach (GameObject message in characters[characterNumber].batches[batchNumber].message)
                {
                    message.SetActive(true);
                }
                phone.ResetScroll();

               if (playsfx) MessageSentSFX();
            

            if (characters[characterNumber].batches[batchNumber].nextInSomeTime)
            {
                NextText(characters[characterNumber].batches[batchNumber].timeTillNext);
            }
            lastBatch = batchNumber;

            characters[characterNumber].characterPanel.GetComponent<setAsLastSibling>().LastSibling();
        }
    }

    public void MessageSentSFX()
    {
        // The sent and not-delivered sounds play at 0.75 volume scale, and the notification sound
        // at full scale.
        messageSentSFX.PlayOneShot(messageSentSound, 0.75f);
    }

    public void MessageNotDeliveredSFX()
    {
        messageNotDeliveredSFX.PlayOneShot(messageNotDeliveredSound, 0.75f);
    }
    public void NotifSFX()
    {
        notifSoundSFX.PlayOneShot(notifSound);
    }

    public void NextText(float time)
    {
        StartCoroutine(_NextText(time));
    }

    public IEnumerator _NextText(float time)
    {
        yield return new WaitForSeconds(time);
    }
}
