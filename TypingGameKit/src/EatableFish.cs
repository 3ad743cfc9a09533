/*
 * Food eaten in timed bites once HasTurnedOnTV is set. Each click goes through TryEatFood: it
 * shows the next food preset, plays the eating clip for a few seconds and starts a cooldown.
 * Update ends the cooldown after eatTimeInterval and advances currentIndex. When no further preset
 * remains, a done subtitle shows and OnFinishEating is raised; the first bite raises
 * OnStartEating.
 */
using System;
using System.Collections;
using UnityEngine;

public class EatableFish : MonoBehaviour, Iinteractable
{
    public event Action OnStartEating;
    public event Action OnFinishEating;
    
    [SerializeField]
    private GameObject[] foodPresets;
    [SerializeField]
    private AudioSource audioSource;
    [SerializeField]
    private AudioClip eatingSFX;
    
    // cooldown setting for eating;
    [SerializeField]
    private float eatTimeInterval= 5;

    private int currentIndex = 0;

    [SerializeField]
    private float eatingSoundVolume = 0.3f;
    [SerializeField]
    private float eatingSFXDurationOnEachBite = 4f;

    private bool isTimerActive;
    private float timer;

    private bool canEat = true;

    private bool hasStartedEating = false;

    public bool IsFull { 
        get 
        {
            // True only while currentIndex is 0, that is, before the first bite's cooldown has run
            // out.
            return currentIndex == 0;
        } 
        private set
        {
            IsFull = value;
        }
    }
    public bool HasTurnedOnTV { get; set; }





    public void Clicked(Action removedFromHand = null)
    {
        TryEatFood();
    }
    /// <summary>
    /// currentIndex advances only here, when the cooldown expires, not at the click.
    /// </summary>
    private void Update()
    {
        if (isTimerActive)
        {
            timer += Time.deltaTime;
            if(timer >= eatTimeInterval)
            {
                canEat = true;
                currentIndex++;
                isTimerActive = false;
            }
        }
    }
    void SetFoodPresetActive(int index)
    {
        // Deactivates every preset, then turns on only the given index.
        audioSource.clip = eatingSFX;
        audioSource.volume = eatingSoundVolume;
        foreach (var preset in foodPresets)
        {
            preset.SetActive(false);
        }
        foodPresets[index].SetActive(true);
    }
    void TryEatFood()
    {
        if (HasTurnedOnTV)
        {
            if (canEat)
            {
                if(!hasStartedEating)
                {
                    hasStartedEating = true;
                    OnStartEating?.Invoke();
                }

                canEat = false;
                isTimerActive = true;
                timer = 0;

                // With 3 presets: at index 0 it shows preset 1, at index 1 it shows preset 2, and
                // at index 2 the test 2 <= 1 fails and the finish branch runs.
                if (currentIndex <= foodPresets.Length - 2)
                {
                    SetFoodPresetActive(currentIndex + 1);
                    
                    // The clip plays only when the EATING_SOUNDS preference is 1 (default 1); the
                    // bite advances either way.
                    if (PlayerPrefs.GetInt(PlayerPrefKeys.EATING_SOUNDS, 1) == 1)
                    {
                        audioSource.Play();
                    }

                    StartCoroutine(PauseAudioSourceAfterTime());
                }
                else
                {
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DoneWithIt"), 5);
                    OnFinishEating?.Invoke();
                }
                
                
            }
        }
        else
        {
            // please turn on tv to eat
            SubTextManager.GetInstance().ShowSubText(
                F2FLocalizedText.GetLocalizedText("ep5_subs", "TVShowEat"), 5);
        }
    }
    
    /// <summary>
    /// Pauses the clip, rather than stopping it, after eatingSFXDurationOnEachBite seconds (default
    /// 4).
    /// </summary>
    IEnumerator PauseAudioSourceAfterTime()
    {
        yield return new WaitForSeconds(eatingSFXDurationOnEachBite);
        audioSource.Pause();
    }
    

    GameObject Iinteractable.gameObject => this.gameObject;

}
