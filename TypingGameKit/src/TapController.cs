/*
 * Lets the player fill an empty coffee cup at a tap. A click is ignored while a fill is running,
 * and otherwise checks what the player holds. Holding nothing, tea or something other than a
 * coffee item shows a "needs a cup" subtitle. Any other coffee item shows the subtitle configured
 * for its state in tapSubs, and an empty cup also starts a fill behind a screen fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;


[RequireComponent(typeof(AudioSource))]
public class TapController : MonoBehaviour, Iinteractable
{
   [SerializeField] private CoffeeMachineManager coffeeMachineManager;
   private PlayerController playerController;

   [SerializeField] TapSub[] tapSubs;
   [SerializeField] private GameManager gameManager;
   
   private bool tapTurnedOn;
   [SerializeField] private AudioClip tapFillSound;
   private AudioSource tapAudioSource;
   
    
    // Start is called before the first frame update
   private void Start()
   {
       // Configured as a fully 3D source that plays only on demand.
       tapAudioSource = GetComponent<AudioSource>();
       tapAudioSource.playOnAwake = false;
       tapAudioSource.loop = false;
       tapAudioSource.volume = 1f;
       tapAudioSource.spatialBlend = 1f;
   }

   public void Clicked(System.Action removedFromHand)
   {
       if (playerController == null) playerController = PlayerController.GetInstance();
        
       if (!tapTurnedOn)
       {
           Holdable currentHoldingObject = playerController.GetHoldingObject();
           ICoffeeSequenceItem iCoffeeSequenceItem = null;
           
           if (currentHoldingObject == null)
           {
               SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "tapNeededACup"), 5f);
               return;
           }

           iCoffeeSequenceItem = playerController.GetHoldingObject().GetComponent<ICoffeeSequenceItem>();
           
           // Tea is a coffee sequence item, but it is excluded here because it isn't a cup.
           if (iCoffeeSequenceItem != null && iCoffeeSequenceItem.coffeeItem != ICoffeeSequenceItem.CoffeeItem.IsTea)
           {
               ShowSubText(iCoffeeSequenceItem.coffeeItem);

               if (iCoffeeSequenceItem.coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty)
                   StartCoroutine(FillWater(currentHoldingObject));
           }
           else
               SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "tapNeededACup"), 5f);
       }
   }

   /// <summary>
   /// Scans tapSubs in order and the first entry listing the item wins; with no match, nothing is
   /// shown.
   /// </summary>
   private void ShowSubText(ICoffeeSequenceItem.CoffeeItem coffeeItem)
   {
       for (int i = 0; i < tapSubs.Length; i++)
           for (int j = 0; j < tapSubs[i].coffeeItemStates.Length; j++)
               if (tapSubs[i].coffeeItemStates[j] == coffeeItem)
               {
                  SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", tapSubs[i].coffeeMachineSubText), 5f);
                  return;
               }
   }

   /// <summary>
   /// tapTurnedOn stays true until the whole fade coroutine has finished, because that coroutine is
   /// yielded; the sound and the cup's FillWater run inside the fade callback.
   /// </summary>
   IEnumerator FillWater(Holdable holdable)
   {
       tapTurnedOn = true;
       
       yield return StartCoroutine (gameManager.RequestFadeInAndFadeOut(0.5f,0.5f, 1.5f, () =>
       {
           tapAudioSource.PlayOneShot(tapFillSound,1);
           
           holdable.GetComponent<CoffeeCup>().FillWater();
       }));
       
       tapTurnedOn = false;
   }
    
   // Update is called once per frame
   void Update()
   {
        
   }

   GameObject Iinteractable.gameObject {
       get { return gameObject; }
   }

   [System.Serializable]
   public class TapSub{
       public ICoffeeSequenceItem.CoffeeItem[] coffeeItemStates;

       [TextArea(3, 30)] 
       public string coffeeMachineSubText;
   }
}
