/*
 * Runs the marinade dish in the cooking step. Clicking it while holding a MarinadeIngredientObject
 * shows that ingredient's visual in the dish, destroys the held object and ticks its row on the
 * to-do canvas. When every ingredient visual is active, the visuals are swapped for the marinade
 * and OnRecipeCompleted fires. The StandardPickable is then enabled, and one frame later canHold
 * lets the next click pick the dish up. Clicks that can't add anything show a localized hint
 * instead, and Update shows the to-do canvas while the player aims at the dish from close by.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using TMPro;

public class MarinadeDish : MonoBehaviour, Iinteractable
{
    public CabinGameManager cabinGameManager;

    [SerializeField]
    private MarinadeIngredient[] ingredients;
    [SerializeField]
    private Light pointLight;
    [SerializeField]
    private GameObject marinade;
    [SerializeField]
    private bool isInteractable;
    /// <summary>
    /// Taken from this object in Start and used to play each ingredient's add sound.
    /// </summary>
    private AudioSource audioSource;

    //Reference to the playerController
    private CabinPlayerController playerController;
    private StandardPickable pickableComponent;
    /// <summary>
    /// Set one frame after the recipe completes. It stops Update from showing the to-do canvas and
    /// lets Clicked pick up the dish.
    /// </summary>
    private bool canHold;
    /// <summary>
    /// Set by the first matching ingredient click, which also turns on pointLight; Clicked uses it
    /// to choose between its two hints.
    /// </summary>
    private bool hasAnyIngredient;

    public LayerMask layerMask;

    public GameObject todoCanvas;
    /// <summary>
    /// Tick images indexed by ingredient type in EnableTick, so they need at least seven entries.
    /// </summary>
    public Image[] cross;
    public Image[] images;
    public TMP_Text[] texts;
    /// <summary>
    /// Required for the to-do canvas; AllIngredientsAdded clears it once every visual is active.
    /// </summary>
    public bool cookingStarted;

    public event Action OnRecipeCompleted;
    public event Action OnIngredientDestroyed;

    // Start is called before the first frame update
    void Start()
    {
        playerController = PlayerController.GetInstance() as CabinPlayerController;
        pickableComponent = GetComponent<StandardPickable>();

        // Stays disabled until all ingredients are in, so the dish can't be picked up early.
        pickableComponent.enabled = false;

        audioSource = GetComponent<AudioSource>();

        // Starts with every ingredient visual, the point light and the marinade hidden.
        DisableAllIngredients();
    }

    public void Update()
    {
        if (cabinGameManager != null && cabinGameManager.fishingDone && cookingStarted && !canHold)
        {
            RaycastHit hit;

            // If the ray hits nothing, the canvas keeps its current state. It shows only for this
            // dish, within 2 units, while the player isn't talking.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 20f, layerMask))
            {
                if(hit.collider.gameObject == gameObject && !cabinGameManager.playerTalking && hit.distance < 2f)
                {
                    todoCanvas.SetActive(true);
                }
                else
                {
                    if(todoCanvas.activeSelf)
                    {
                        todoCanvas.SetActive(false);
                    }
                }
            }
        }
        else if (todoCanvas != null && todoCanvas.activeSelf)
        {
            todoCanvas.SetActive(false);
        }
    }

    public void EnableIngredient(MarinadeIngredientObject holdingObject)
    {
        // Every entry whose type matches the held ingredient is handled; if that ingredient is
        // already in the dish, it only logs and the held object is kept.
        foreach (MarinadeIngredient ingredient in ingredients)
        {
            if (ingredient.type == holdingObject.IngredientType)
            {
                if (ingredient.gameObject.activeInHierarchy)
                {
                    Debug.Log("Already added " + ingredient.type.ToString());
                }
                else
                {
                    ingredient.gameObject.SetActive(true);
                    audioSource.PlayOneShot(ingredient.addSFX, 1f);
                    // Unity carries out Destroy later in the frame, so the player controller may
                    // still reference the held object for the rest of this click.
                    Destroy(holdingObject.gameObject);
                    OnIngredientDestroyed?.Invoke();
                    EnableTick(ingredient);
                }

                // The light turns on at the first matching click, even if that ingredient was
                // already added.
                if (!hasAnyIngredient)
                {
                    pointLight.enabled = hasAnyIngredient = true;
                }
            }
        }

        // Runs after every add attempt, including one where nothing matched.
        CheckIfAllIngredientsAdded();
    }

    /// <summary>
    /// The result is true only if every visual is active, and it stays true for an empty array.
    /// pickableComponent.enabled follows the result on each call.
    /// </summary>
    private void CheckIfAllIngredientsAdded()
    {
        bool result = true;

        foreach (MarinadeIngredient ingredient in ingredients)
        {
            if (!ingredient.gameObject.activeInHierarchy)
            {
                result = false;
            }
        }

        pickableComponent.enabled = result;

        if (result)
        {
            // Hiding the visuals after completion makes AllIngredientsAdded return false again, so
            // later clicks get through to the pick-up branch.
            DisableAllIngredients();
            marinade.SetActive(true);
            OnRecipeCompleted?.Invoke();
            // canHold turns true only at the end of the frame, so the click that completes the
            // recipe reaches neither the HandsFull branch nor the pick-up branch.
            StartCoroutine(WaitForOneFrame());
        }
    }

    /// <summary>
    /// Runs the same check as above but also clears cookingStarted once all visuals are active,
    /// which hides the to-do canvas. Clicked uses it to ignore clicks while every visual is shown.
    /// </summary>
    private bool AllIngredientsAdded()
    {
        bool result = true;

        foreach (MarinadeIngredient ingredient in ingredients)
        {
            if (!ingredient.gameObject.activeInHierarchy)
            {
                result = false;
            }
        }

        if (result)
        {
            cookingStarted = false;
        }

        return result;
    }

    /// <summary>
    /// Each recipe type maps to a fixed index in cross; a type not listed shows no tick.
    /// </summary>
    public void EnableTick(MarinadeIngredient ingredient)
    {
        switch(ingredient.type)
        {
            case MarinadeRecipe.Salt:
                cross[0].gameObject.SetActive(true);
                break;
            case MarinadeRecipe.BlackPepper:
                cross[1].gameObject.SetActive(true);
                break;
            case MarinadeRecipe.Paparika:
                cross[2].gameObject.SetActive(true);
                break;
            case MarinadeRecipe.ItalianSeasoning:
                cross[3].gameObject.SetActive(true);
                break;
            case MarinadeRecipe.GingerPaste:
                cross[4].gameObject.SetActive(true);
                break;
            case MarinadeRecipe.CookingOil:
                cross[5].gameObject.SetActive(true);
                break;
            case MarinadeRecipe.Yogurt:
                cross[6].gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// pointLight is switched off inside the loop, so with no ingredients it is left as it was; the
    /// marinade is hidden in every case.
    /// </summary>
    public void DisableAllIngredients()
    {
        foreach (MarinadeIngredient ingredient in ingredients)
        {
            ingredient.gameObject.SetActive(false);
            pointLight.enabled = false;
        }

        marinade.SetActive(false);
    }

    void Iinteractable.Clicked(Action removedFromHand)
    {
        // Clicks are ignored until fishing is done.
        if(!cabinGameManager.fishingDone || AllIngredientsAdded())
        {
            return;
        }

        MarinadeIngredientObject marinadeIngredientObject = playerController.GetCurrentHoldingMarinadeIngredient();

        if (marinadeIngredientObject != null)
        {
            EnableIngredient(marinadeIngredientObject);
        }

        // Holding something that isn't an ingredient shows the DidNotGoThere hint.
        if (marinadeIngredientObject == null && playerController.currentHoldingObject != null)
        {
            Debug.Log("Showing Didnt go there sub");
            Debug.Log("cuz player is currently holding " + playerController.currentHoldingObject.name);
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DidNotGoThere"), 5f); 
        }
        else if (marinadeIngredientObject == null && !canHold)
        {
            // With empty hands before completion, a hint shows only during the Cooking sequence:
            // ThrowInIngredients before any ingredient is in, MissingIngredient after.
            if (!hasAnyIngredient && cabinGameManager.CurrentSequence == SequenceType.Cooking)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ThrowInIngredients"), 5f);
            }
            else if (hasAnyIngredient && cabinGameManager.CurrentSequence == SequenceType.Cooking)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "MissingIngredient"), 5f);
            }
        }
        else
        {
            // After completion, a click with something in hand shows HandsFull; with empty hands
            // the player holds the dish's StandardPickable and the light goes off.
            if (playerController.currentHoldingObject != null && canHold)
            {
                Debug.Log("Hands Full sub");
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5f);
            }
            else if (marinadeIngredientObject == null && canHold)
            {
                playerController.HoldObject(GetComponent<StandardPickable>(), false);
                pointLight.enabled = false;
            }
        }
    
    }

    /// <summary>
    /// Only alpha changes and RGB is kept. Transparent sets 0.1 on all three groups; otherwise
    /// images and texts get 0.39 and ticks get 0.66.
    /// </summary>
    public void SetUITransparency(bool setTransparent)
    {
        if(setTransparent)
        {
            foreach(var x in images)
            {
                x.color = new Color(x.color.r, x.color.g, x.color.b, 0.1f);
            }

            foreach(var x in texts)
            {
                x.color = new Color(x.color.r, x.color.g, x.color.b, 0.1f);
            }

            foreach (var x in cross)
            {
                x.color = new Color(x.color.r, x.color.g, x.color.b, 0.1f);
            }
        }
        else
        {
            foreach (var x in images)
            {
                x.color = new Color(x.color.r, x.color.g, x.color.b, 0.39f);
            }

            foreach (var x in texts)
            {
                x.color = new Color(x.color.r, x.color.g, x.color.b, 0.39f);
            }

            foreach (var x in cross)
            {
                x.color = new Color(x.color.r, x.color.g, x.color.b, 0.66f);
            }
        }
    }

    public void SetInteractable(bool value)
    {
        isInteractable = value;
        // False moves the dish to the Ignore Raycast layer, which raycasts using the default mask
        // skip.
        gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
    }

    System.Collections.IEnumerator WaitForOneFrame()
    {
        yield return new WaitForEndOfFrame();
        canHold = true;
    }

    GameObject Iinteractable.gameObject
    {
        get { return gameObject; }
    }
}

/// <summary>
/// Inspector entry that pairs a recipe type with the visual shown in the dish and the clip played
/// when it is added.
/// </summary>
[Serializable]
public class MarinadeIngredient
{
    public MarinadeRecipe type;
    public GameObject gameObject;
    public AudioClip addSFX;
}
