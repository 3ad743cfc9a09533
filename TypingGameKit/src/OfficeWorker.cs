using System.Collections;
using UnityEngine;
using UnityEngine.Animations.Rigging;
using PixelCrushers.DialogueSystem;

public class OfficeWorker : MonoBehaviour, Iinteractable
{
	[SerializeField] private OfficeLayoutPlayerController playerController;
	[SerializeField] private FirstPersonController firstPersonController;
	[SerializeField] private OfficeLayoutGameManager officeLayoutGameManager;
	[SerializeField] private OfficeLayoutUIManager officeLayoutUIManager;
	[SerializeField] private PhoneNoBattery phoneNoBatteryUI;
	[SerializeField] private float lightFadeSpeed = 2f;
	[SerializeField] private Light conversationLight;
	[SerializeField] private Camera dialogueCamera;
	[SerializeField] private Rig headRig;
	public bool canTalk = true;
	private Animator animator;
	[SerializeField] private AudioSource typingAudioSource;
	[SerializeField] private IdleMovement idleMovement;
	private bool firstConversationCompleted = false; // To track the first conversation

	int lastRandomConvoIndex = -1;

	/// <summary>
	/// The idle motion coroutines run on a separate added component, not on this one.
	/// </summary>
	void Start()
	{
		CoroutineRunner coroutineRunner = gameObject.AddComponent<CoroutineRunner>();
		idleMovement.coroutineHandler = coroutineRunner;

		conversationLight.intensity = 0;
		conversationLight.enabled = false;

		animator = GetComponent<Animator>();
		// Looped typing runs whenever no conversation is active; it is paused on entry and resumed
		// on exit.
		typingAudioSource.loop = true;
		typingAudioSource.Play();
	}

	void Update()
	{
		if (idleMovement.applyHeadMovement)
		{
			idleMovement.ApplyIdleMovement();
		}
	}

	// Starts conversation with office worker after clicking on them
	void Iinteractable.Clicked(System.Action removedFromHand)
	{
		if (phoneNoBatteryUI.UsingPhone == true)
		{
			return;
		}

		StartConversation();
	}

	/// <summary>
	/// The first conversation always uses variant 8; after that it picks 9 to 12.
	/// </summary>
	private void StartConversation()
	{
		// Check if the phone UI is open and close it
		if (phoneNoBatteryUI.UsingPhone == true)
		{
			phoneNoBatteryUI.ClosePhoneInConversation();
		}

		// Lighting and animations
		StartCoroutine(FadeInLight());
		typingAudioSource.Pause();
		
		// Disable player controll and make them look at the person
		firstPersonController.enabled = false;
		playerController.StartTalking();
		// Moving to Ignore Raycast blocks a new click until ConversationTimeout restores the
		// Default layer.
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
		
		// Hide walking UI add in disable itemUse
		officeLayoutUIManager.DisableControlTextAndItemUse(true);
		officeLayoutGameManager.officeLayoutUIManager.SetYellowDialogueCanvas();

		// Start conversation
		if (!firstConversationCompleted)
		{
			PixelCrushers.DialogueSystem.DialogueLua.SetVariable("OfficeConversations", 8);
			firstConversationCompleted = true; 
		}
		else
		{
			// Up to four redraws avoid repeating the last variant, but a repeat is still possible,
			// and lastRandomConvoIndex is not updated when all four draws match.
			int randomIndex = UnityEngine.Random.Range(9, 13); // Max is exclusive
			for (int i = 0; i < 4; i++)
			{
				if (randomIndex == lastRandomConvoIndex)
				{
					randomIndex = UnityEngine.Random.Range(9, 13);
				}
				else
				{
					lastRandomConvoIndex = randomIndex;
					break;
				}
			}
			PixelCrushers.DialogueSystem.DialogueLua.SetVariable("OfficeConversations", randomIndex);
		} 

		// This is where we start conversation
		PixelCrushers.DialogueSystem.DialogueManager.StartConversation("First Conversation at Office");

		dialogueCamera.gameObject.SetActive(true);

		animator.speed = 0f; //stops the officeworker from moving
		idleMovement.LookAtPlayer();

		playerController.LookHereOfficeWorker();

		officeLayoutGameManager.uiManager.inCoversation = true;
		officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Talking);
	}

	/// <summary>
	/// Duplicates StartConversation with hit-only variants 13 to 16; it does not consume the
	/// first-conversation variant.
	/// </summary>
	public void StartConvoWhenHit()
	{
		// Check if the phone UI is open and close it
		if (phoneNoBatteryUI.UsingPhone == true)
		{
			phoneNoBatteryUI.ClosePhoneInConversation();
		}

		// Lighting and animations
		StartCoroutine(FadeInLight());
		typingAudioSource.Pause();

		// Disable player controll and make them look at the person
		firstPersonController.enabled = false;
		playerController.StartTalking();
		gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");

		// Hide walking UI add in disable itemUse
		officeLayoutUIManager.DisableControlTextAndItemUse(true);
		officeLayoutGameManager.officeLayoutUIManager.SetYellowDialogueCanvas();

		// Start conversation

		int randomIndex = UnityEngine.Random.Range(13, 17); // Max is exclusive
		for (int i = 0; i < 4; i++)
		{
			if (randomIndex == lastRandomConvoIndex)
			{
				randomIndex = UnityEngine.Random.Range(13, 17);
			}
			else
			{
				lastRandomConvoIndex = randomIndex;
				break;
			}
		}

		PixelCrushers.DialogueSystem.DialogueLua.SetVariable("OfficeConversations", randomIndex);
		// This is where we start conversation
		PixelCrushers.DialogueSystem.DialogueManager.StartConversation("First Conversation at Office");

		dialogueCamera.gameObject.SetActive(true);

		animator.speed = 0f; //stops the officeworker from moving
		idleMovement.LookAtPlayer();

		playerController.LookHereOfficeWorker();

		officeLayoutGameManager.uiManager.inCoversation = true;
		officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Talking);
	}



	public void ExitConversation()
	{
		// Lighting
		conversationLight.intensity = 0;
		conversationLight.enabled = false;

		// Unfreeze position
		animator.speed = 1f; 
		idleMovement.LookReset();

		// Bring back change view and turn off dialogue
		officeLayoutGameManager.uiManager.inCoversation = false;
		officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Walking);
		officeLayoutUIManager.EnableControlTextAndItemUse();
		dialogueCamera.gameObject.SetActive(false);

		// Turn off person conversation
		dialogueCamera.gameObject.SetActive(false);
		officeLayoutUIManager.inCoversation = false;

		playerController.ResetToDefaultZoom();

		// Add a small delay before allowing the player to interact with the person again
		StartCoroutine(ConversationTimeout());
		
		firstPersonController.enabled = true; // Re-enable player movement
		typingAudioSource.Play();
	}

	IEnumerator ConversationTimeout()
	{
		yield return new WaitForSeconds(.4f);
		gameObject.layer = LayerMask.NameToLayer("Default");
	}

	/// <summary>
	/// Ramps intensity from 0 to 0.42 over lightFadeSpeed seconds; despite the name, a larger value
	/// means a slower fade.
	/// </summary>
	IEnumerator FadeInLight()
	{
		conversationLight.enabled = true;

		float timer = 0f;
		while (timer < lightFadeSpeed)
		{
			timer += Time.deltaTime;
			float intensity = Mathf.Lerp(0f, .42f, timer / lightFadeSpeed);
			conversationLight.intensity = intensity;
			yield return null;
		}
	}


	private bool canStartHitConvo = true;
	void OnCollisionEnter(Collision collision)
	{
		// Only objects with a Holdable component start a conversation.
		if(collision.gameObject.GetComponent<Holdable>() == null)
		{
			Debug.Log("Collided with NON-HOLDABLE :o ");
			return;
        }
		Debug.Log("Collided with HOLDABLE can or cup :)");
		// The 2 s cooldown is separate from the layer switch, so hits still count while talking
		// once it expires.
		if (canStartHitConvo)
		{
			canStartHitConvo = false;
			StartConvoWhenHit();
			StartCoroutine(ResetHitConvoCooldown());
		}
	}
	IEnumerator ResetHitConvoCooldown()
	{
		yield return new WaitForSeconds(2);
		canStartHitConvo = true;
	}
}
