/*
 * Runs the casserole dish of the cooking sequence, where the player clicks it while holding
 * ingredients and a set of flags tracks progress through fish, marinade, veggies, oven and
 * serving. Clicked reads what the player holds and does one of four things: it passes the item to
 * EnableIngredient, serves the cooked fish onto an empty plate, picks up the finished dish, or
 * shows a hint subtitle for the current step. EnableIngredient swaps visible models and materials,
 * activates the to-do crosses and raises events, and then CheckIfAllIngredientsAdded decides
 * whether the dish can be carried. Oven placement and cooking are driven from outside through
 * PlaceCasseroleAtPlacePoint, OnCasseroleCooked and SetIsPlacedInOven. Update shows the to-do
 * canvas when the cursor ray hits the dish at close range.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CasseroleDish : MonoBehaviour, Iinteractable
{
    /// <summary>
    /// Raised when veggies go in after marinating, and again from CheckIfAllIngredientsAdded once
    /// every flag is set, so a listener can receive it twice for one dish.
    /// </summary>
    public event Action OnRecipeCompleted;
    public event Action OnMarinadeAdded;
    public event Action OnVeggiesAdded;

    public CabinGameManager cabinGameManager;
    
    /// <summary>
    /// Pairs each recipe type with the in-dish object to show and its add sound; EnableIngredient
    /// matches held items against type, and Start hides all of them.
    /// </summary>
    [SerializeField] private CasseroleIngredient[] ingredients;

    [Header("Object References")]
    [SerializeField] private GameObject veggiePlate;
    [SerializeField] private GameObject veggiesInContainer;
    [SerializeField] private GameObject veggiesInPlate;
    [SerializeField] public MarinadeDish marinade;
    [SerializeField] private Light pointLight;

    [Header("Renderers")] 
    [SerializeField] private Renderer fish1;
    [SerializeField] private Renderer fish2;
    [SerializeField] private Renderer container;
    [SerializeField] private Renderer veggies;

    [Header("Materials")]
    [SerializeField] private Material marinatedContainerMaterial;
    [SerializeField] private Material marinatedFishMaterial;
    
    [SerializeField] private Material cookedFishMaterial;
    [SerializeField] private Material cookedVeggiesMaterial;
    
    [Header("Audio")] 
    [SerializeField] private float addIngredientSFXVolume = .5f;
    [SerializeField] private float marinateSFXVolume = .5f;
    [SerializeField] private float placeCasseroleSFXVolume = .2f;
    [SerializeField] private float takeFishInPlateSFXVolume = .7f;
    
    [SerializeField] private AudioClip marinateSFX;
    [SerializeField] private AudioClip placeCasseroleOnCounterSFX;
    [SerializeField] private AudioClip takeFishInPlateSFX;
    private AudioSource audioSource;

    private CabinPlayerController playerController;
    private StandardPickable pickableComponent;

    private bool isMarinated = false;
    private bool isCooked = false;
    /// <summary>
    /// True only after fish, marinade and veggies are all done and before cooking; it gates picking
    /// up the dish in Clicked and hides the to-do canvas in Update.
    /// </summary>
    public bool canHold = false;
    public bool isPlacedInOven;

    /// <summary>
    /// Lets the point light turn on once, at the first matching ingredient.
    /// </summary>
    private bool hasAnyIngredient = false;
    private bool areFishesAdded = false;
    private bool areVeggiesAdded = false;

    /// <summary>
    /// Makes the Fish1 serving branch of DisableIngredient run once, so the fish and veggies
    /// disappear and the plate sound plays a single time.
    /// </summary>
    private bool hasPlayerPickedUpFish = false;
    private BoxCollider boxCollider;
    public LayerMask layerMask;
    public GameObject todoCanvas;

    /// <summary>
    /// To-do tick marks: index 0 after the second fish, 1 after marinade, 2 after veggies, so
    /// EnableIngredient needs at least three entries.
    /// </summary>
    public Image [] cross;

    public Image[] images;
    public TMP_Text[] texts;

    public bool cookingStarted = false;

    private void Start ()
    {
        boxCollider = GetComponent<BoxCollider>();
        // Only during the cooking sequence does the dish start on the Default layer; otherwise it
        // starts on Ignore Raycast.
        if (cabinGameManager.CurrentSequence == SequenceType.Cooking)
            SetInteractable(true);
        else
            SetInteractable(false);
        
        playerController = PlayerController.GetInstance() as CabinPlayerController;
        pickableComponent = GetComponent<StandardPickable>();

        // Pickup stays off until CheckIfAllIngredientsAdded finds every step done.
        pickableComponent.enabled = false;
        // The veggie plate stays hidden until the marinade goes in.
        veggiePlate.SetActive(false);

        audioSource = GetComponent<AudioSource>();

        DisableAllIngredients();
    }

    public void Update()
    {
        // The to-do canvas can show only after fishing, once cooking has begun, and while the dish
        // is neither ready to carry nor placed in the oven.
        if (cabinGameManager.fishingDone && cookingStarted && !canHold && !isPlacedInOven)
        {
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The ray reaches 20 units against layerMask, but the canvas shows only for hits on
            // this dish closer than 2 units while no dialogue runs; the early return keeps it on.
            if (Physics.Raycast(ray, out RaycastHit raycastHit, 20f, layerMask))
            {
                if (raycastHit.collider.gameObject == gameObject && !cabinGameManager.playerTalking && raycastHit.distance < 2f)
                {
                    todoCanvas.SetActive(true);
                    return;
                }
                else
                {
                    // Any other hit hides the canvas; when the ray hits nothing, the canvas keeps
                    // its current state.
                    if(todoCanvas.activeSelf)
                        todoCanvas.SetActive(false);
                }
            }
        }
        else
        {
            // Outside the conditions above the canvas is hidden, and the null check lets this
            // branch run with no canvas assigned.
            if (todoCanvas != null)
            {
                if(todoCanvas.activeSelf)
                    todoCanvas.SetActive(false);
            }
        }
    }

    private void DisableAllIngredients()
    {
        foreach (var item in ingredients)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Serving step: Fish1 hides fish1 and the veggies and marks the fish as taken, Fish2 hides
    /// fish2, and other types match no case.
    /// </summary>
    public void DisableIngredient(CasseroleRecipie ingredient)
    {
        switch (ingredient)
        {
            case CasseroleRecipie.Fish1:
                if(!hasPlayerPickedUpFish) {
                    fish1.gameObject.SetActive(false);
                    veggies.gameObject.SetActive(false);
                    PlayTakeFishInPlateSFX();
                    hasPlayerPickedUpFish = true;
                }
                break;
            case CasseroleRecipie.Fish2:
                fish2.gameObject.SetActive(false);
                PlayTakeFishInPlateSFX();
                break;
        }
    }

    public void Clicked(Action removedFromHand = null)
    {
        var currentIngredientInHand = playerController.GetCurrentHoldingCasseroleIngredient();
        
        if(currentIngredientInHand != null)
        {
            // An empty plate serves only once the dish is marinated, has veggies and is cooked;
            // otherwise it brings up the "did not go there" subtitle, and any other ingredient
            // goes to EnableIngredient.
            if (currentIngredientInHand.IngredientType == CasseroleRecipie.EmptyPlate && isMarinated && areVeggiesAdded && isCooked)
            {
                DisableIngredient(CasseroleRecipie.Fish1);
                DisableIngredient(CasseroleRecipie.ChoppedVeggies);
                playerController.EnableFishPlateFull();   
            }
            else if (currentIngredientInHand.IngredientType == CasseroleRecipie.EmptyPlate)
            {
                Debug.Log("Showing Didnt go there sub");
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DidNotGoThere"), 5f);
            }
            else 
                EnableIngredient(currentIngredientInHand);
        }
        else
        {
            // With empty hands before the dish is ready or cooked, each unfinished step whose
            // flags match shows its hint subtitle.
            if(currentIngredientInHand == null && !canHold && !isCooked)
            {
                if(!areFishesAdded)
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ThrowInFishes"), 5f);
                
                if(areFishesAdded && !isMarinated)
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ThrowInMarinade"), 5f);

                if (isMarinated && !areVeggiesAdded && !isPlacedInOven)
                {
                    Debug.Log($"Showing Veggies Sub: IsMarinated: {isMarinated} areVeggiesAdded:{areVeggiesAdded} isPlacedInOven: {isPlacedInOven}");
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ThrowInVeggies"), 5f);
                }
            }
            else if(playerController.currentHoldingObject != null && canHold)
            {
                Debug.Log("Hands Full Sub");
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5f);
            }
            else if (currentIngredientInHand == null && playerController.currentHoldingObject == null && canHold) 
            {
                // Empty hands and a finished dish: the player takes it, and the point light that
                // marked it goes off.
                playerController.HoldObject(GetComponent<StandardPickable>(), false);
                boxCollider.isTrigger = true;
                boxCollider.isTrigger = false;
                pointLight.enabled = false;
            }
        }

        // After cooking and before the fish is served, an empty-handed click prompts for a plate;
        // this runs after the branches above, so it can follow another subtitle.
        if (isCooked && currentIngredientInHand == null && !hasPlayerPickedUpFish)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "GrabPlate"), 5f);
        }

        // A non-ingredient object in hand while the dish is still being filled brings up the "did
        // not go there" subtitle.
        if (!canHold && !isCooked && currentIngredientInHand == null && playerController.currentHoldingObject != null)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DidNotGoThere"), 5f);
        }
    }

    /// <summary>
    /// Placing the dish disables pickup and moves it to Ignore Raycast; passing false reverses
    /// both.
    /// </summary>
    public void SetIsPlacedInOven (bool value)
    {
        isPlacedInOven = value;
        pickableComponent.enabled = !value;
        SetInteractable(!value);
    }

    /// <summary>
    /// Fish items are destroyed and shown in the dish, and veggies are accepted only after
    /// marinating. The marinade is handled after the loop because it depends on both fish models
    /// already being active.
    /// </summary>
    private void EnableIngredient(CasseroleIngredientObject currentIngredientInHand)
    {
        foreach (var item in ingredients)
        {
            if (item.type == currentIngredientInHand.IngredientType)
            {
                // The chained assignment sets both the light and the flag to true at the first
                // match.
                if(!hasAnyIngredient)
                    pointLight.enabled = hasAnyIngredient = true;
                
                switch (item.type)
                {
                    case CasseroleRecipie.Fish1:
                        Destroy(currentIngredientInHand.gameObject);
                        fish1.gameObject.SetActive(true);
                        CheckIfAlreadyAddedThenPlaySFX(item);
                        break;
                    case CasseroleRecipie.Fish2:
                        Destroy(currentIngredientInHand.gameObject);
                        fish2.gameObject.SetActive(true);
                        CheckIfAlreadyAddedThenPlaySFX(item);
                        cross[0].gameObject.SetActive(true);
                        break;
                    case CasseroleRecipie.ChoppedVeggies:
                        // Veggies offered before marinating stay in the player's hand and only log
                        // a message.
                        if (isMarinated)
                        {
                            veggiesInPlate.SetActive(false);
                            Destroy(veggiePlate);
                            veggiesInContainer.gameObject.SetActive(true);
                            CheckIfAlreadyAddedThenPlaySFX(item);
                            
                            areVeggiesAdded = true;
                            OnRecipeCompleted?.Invoke();
                            cross[2].gameObject.SetActive(true);
                        }
                        else
                        {
                            Debug.Log("Need to marinate before adding veggies");
                        }
                        break;
                }
            }
        }

        // Both fish count as added only while both models are active; this method never clears the
        // flag once it is set.
        if (!areFishesAdded && fish1.gameObject.activeInHierarchy && fish2.gameObject.activeInHierarchy)
        {
            areFishesAdded = true;
        }

        // The marinade works once and only after both fish: it swaps fish and container to
        // marinated materials, reveals the veggie plate and clears the marinade dish's
        // ingredients.
        if (areFishesAdded && !isMarinated && currentIngredientInHand.IngredientType == CasseroleRecipie.Marinade)
        {
            fish1.material = marinatedFishMaterial;
            fish2.material = marinatedFishMaterial;
            container.material = marinatedContainerMaterial;
            audioSource.PlayOneShot(marinateSFX, marinateSFXVolume);
            isMarinated = true;
            OnMarinadeAdded?.Invoke();
            veggiePlate.gameObject.SetActive(true);
            marinade.DisableAllIngredients();
            cross[1].gameObject.SetActive(true);
        }
        else if (!areFishesAdded && currentIngredientInHand.IngredientType == CasseroleRecipie.Marinade)
        {
            // Marinade offered before both fish are in shows a hint and changes nothing.
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "CasseroleFishes"), 5f);
        }

        CheckIfAllIngredientsAdded();
    }

    /// <summary>
    /// Shows the ingredient object and plays its add sound unless that object is already active and
    /// the dish is both marinated and has veggies, in which case it shows the hands-full subtitle
    /// instead. For example, re-adding Fish1 before marinating plays the sound again.
    /// </summary>
    private void CheckIfAlreadyAddedThenPlaySFX(CasseroleIngredient ingredient)
    {
        if (!ingredient.gameObject.activeInHierarchy || !isMarinated || !areVeggiesAdded)
        {
            ingredient.gameObject.SetActive(true);
            audioSource.PlayOneShot(ingredient.addSFX, addIngredientSFXVolume);
        }
        else
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5f);
            Debug.Log($"I had already added {ingredient.type.ToString()}");
        }
    }

    /// <summary>
    /// Sets canHold and the pickable component together after every ingredient, so both turn on as
    /// soon as fish, marinade and veggies are all done.
    /// </summary>
    private void CheckIfAllIngredientsAdded()
    {
        bool areAllItemsReady = areFishesAdded && isMarinated && areVeggiesAdded;
        pickableComponent.enabled = areAllItemsReady;
        canHold = areAllItemsReady;
        if (areAllItemsReady)
        {
            OnRecipeCompleted?.Invoke();
            veggiePlate.SetActive(true);
        }
    }

    /// <summary>
    /// Skips the ingredient steps by showing every ingredient object and applying the marinated
    /// state directly; areFishesAdded and areVeggiesAdded are left unchanged.
    /// </summary>
    public void EnableAllIngredients()
    {
        foreach (var item in ingredients)
        {
            item.gameObject.SetActive(true);
        }

        fish1.material = marinatedFishMaterial;
        fish2.material = marinatedFishMaterial;
        container.material = marinatedContainerMaterial;
        isMarinated = true;
        veggiePlate.gameObject.SetActive(true);
        marinade.DisableAllIngredients();
    }

    /// <summary>
    /// Marks the dish cooked and not carriable and switches fish and veggies to cooked materials;
    /// pickup and layer are left as they were.
    /// </summary>
    public void OnCasseroleCooked()
    {
        isCooked = true;
        canHold = false;
        fish1.material = cookedFishMaterial;
        fish2.material = cookedFishMaterial;
        veggies.material = cookedVeggiesMaterial;
    }

    /// <summary>
    /// Parents the dish to the given point at zero local position and rotation, and forces the
    /// cooked, marinated and veggie flags so that serving can follow.
    /// </summary>
    public void PlaceCasseroleAtPlacePoint(Transform casserolePlacePoint)
    {
        OnCasseroleCooked();
        isMarinated = areVeggiesAdded = true;
        transform.SetParent(casserolePlacePoint);
        transform.SetLocalPositionAndRotation(Vector3.zero, Quaternion.Euler(Vector3.zero));
        SetIsPlacedInOven(true);
        pickableComponent.enabled = false;
    }

    public void PlayCasserolePlacedOnCounterSFX()
    {
        // Restores raycast hits after SetIsPlacedInOven(true) moved the dish to Ignore Raycast.
        SetInteractable(true);
        audioSource.PlayOneShot(placeCasseroleOnCounterSFX, placeCasseroleSFXVolume);
    }

    public void PlayTakeFishInPlateSFX()
    {
        audioSource.PlayOneShot(takeFishInPlateSFX, takeFishInPlateSFXVolume);
    }

    /// <summary>
    /// Fades the to-do UI: true sets every image, text and cross to alpha 0, false sets them to
    /// 0.39, and RGB is kept either way.
    /// </summary>
    public void SetUITransparency(bool setTransparent)
    {
        if(setTransparent)
        {
            foreach(var img in images)
                img.color = new Color(img.color.r, img.color.g, img.color.b, 0f);

            foreach(var txt in texts)
                txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 0f);

            foreach(var img in cross)
                img.color = new Color(img.color.r, img.color.g, img.color.b, 0f);
            
        }
        else
        {
            foreach(var img in images)
                img.color = new Color(img.color.r, img.color.g, img.color.b, 0.39f);

            foreach(var txt in texts)
                txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 0.39f);

            foreach(var img in cross)
                img.color = new Color(img.color.r, img.color.g, img.color.b, 0.39f);
        }
    }

    private bool isInteractable;
    GameObject Iinteractable.gameObject => base.gameObject;
    /// <summary>
    /// Interactability is carried by the layer: Default while interactable, Ignore Raycast
    /// otherwise, which Unity raycasts skip by default.
    /// </summary>
    public void SetInteractable (bool value)
    {
        isInteractable = value;
        gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
    }
}

/// <summary>
/// Inspector entry linking a recipe type to the dish child object and sound for that ingredient.
/// </summary>
[Serializable]
public class CasseroleIngredient
{
    public CasseroleRecipie type;
    public GameObject gameObject;
    public AudioClip addSFX;
}
