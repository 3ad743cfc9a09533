/*
 * Holdable soda can. A click puts it in the player's hand only when the hand is empty. While it is
 * held, Update shows control hints each frame and reads input: scrolling up opens the can and a
 * right-click starts a timed sip. After maxSipCount completed sips the can is consumed and refuses
 * further sips. Throwing it or sitting down clears inHand, which Update checks first.
 */
using System.Collections;
using UnityEngine;

public class SodaPickable : Holdable, Iinteractable, ICoffeeSequenceItem
{
	/// <summary>
	/// Start sets this to IsTea, replacing any value assigned before Start runs.
	/// </summary>
	[Header("Script references")]
	private ICoffeeSequenceItem.CoffeeItem CoffeeItem;

	[SerializeField]
	private Vector3 holdingPosition;

	[SerializeField]
	private Vector3 holdingRotation;

	[SerializeField]
	private Vector3 holdingScale;

	public UIManager currentSceneUIManager;

	public FirstPersonController firstPersonController;

	[Header("Drinking Setup")]
	public Animator handAnimator;

	[SerializeField]
	private Mesh openMesh;

	[SerializeField]
	private MeshFilter meshFilter;

	[SerializeField]
	private AudioClip openPopSound;

	[SerializeField]
	private AudioClip[] sipSounds;

	[SerializeField]
	private int maxSipCount = 3;

	[SerializeField]
	private float sipDuration = 4f;

	[Header("Private, Will be hidden")]
	[SerializeField]
	private int currentSipCount;

	[SerializeField]
	private bool isOpen;

	[SerializeField]
	private bool inHand;

	[SerializeField]
	private bool isConsumed;

	[SerializeField]
	private bool sipping;

	private int sipParam;

	/// <summary>
	/// True for 0.5 seconds after opening, so the scroll gesture that opened the can does not also
	/// show the "already open" subtitle on the next frames.
	/// </summary>
	private bool dialogueTimeout;

	/// <summary>
	/// Handle kept so ResetSipping can stop a sip partway through.
	/// </summary>
	private Coroutine sipCoroutine;

	public ICoffeeSequenceItem.CoffeeItem coffeeItem
	{
		get
		{
			return CoffeeItem;
		}
		set
		{
			CoffeeItem = value;
		}
	}

	public bool Sipping => sipping;

	GameObject Iinteractable.gameObject => base.gameObject;

	private void Awake()
	{
		if (currentSceneUIManager == null)
		{
			currentSceneUIManager = Object.FindAnyObjectByType<UIManager>();
		}
	}

	/// <summary>
	/// Refuses with a subtitle when anything is already held; firstPersonController must be
	/// assigned in the inspector because nothing here looks it up.
	/// </summary>
	void Iinteractable.Clicked(System.Action removedFromHand)
	{
		if (playerController == null)
		{
			playerController = PlayerController.GetInstance();
		}
		if (playerController.GetHoldingObject() != null)
		{
			SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5f);
			return;
		}
		playerController.HoldObject(this);
		if (!isConsumed)
		{
			currentSceneUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "OpenDrinkThrow"));
		}
		firstPersonController.resetZoomIn = true;
	}

	/// <summary>
	/// Unlike a direct click, this does not check for full hands and shows no hint, so it always
	/// hands the can over.
	/// </summary>
	public void ClickedViaSlot()
	{
		if (playerController == null)
		{
			playerController = PlayerController.GetInstance();
		}
		playerController.HoldObject(this);
	}

	private void Start()
	{
		CoffeeItem = ICoffeeSequenceItem.CoffeeItem.IsTea;
		sipParam = Animator.StringToHash("Sip");
		source = GetComponent<AudioSource>();
	}

	private void Update()
	{
		// All input handling below runs only while the can is held.
		if (!inHand)
		{
			return;
		}
		if (isConsumed)
		{
			currentSceneUIManager.ClearControlsText();
			currentSceneUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "OpenDrinkThrow"));
			if (Input.GetMouseButton(1))
			{
				SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "DrinkFinished"), 5f);
			}
		}
		else if (!isOpen)
		{
			currentSceneUIManager.ClearControlsText();
			currentSceneUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "OpenDrinkThrow"));
			// Starting the timeout before opening means that on the next frame, when isOpen is
			// already true, the continued scroll is not reported as already open.
			if (Input.GetAxis("Mouse ScrollWheel") > 0f)
			{
				StartCoroutine(DialogueTimeout());
				OpenCan();
			}
			if (Input.GetMouseButtonDown(1))
			{
				SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "OpenFirst"), 5f);
			}
		}
		else
		{
			// GetMouseButtonDown allows one sip per click, and TakeOneSip ignores clicks while a
			// sip is running.
			if (Input.GetMouseButtonDown(1))
			{
				StartCoroutine(TakeOneSip());
			}
			if (Input.GetAxis("Mouse ScrollWheel") > 0f && !dialogueTimeout)
			{
				SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "AlreadyOpen"), 5f);
			}
		}
	}

	private void OpenCan()
	{
		meshFilter.mesh = openMesh;
		isConsumed = false;
		source.PlayOneShot(openPopSound);
		isOpen = true;
	}

	/// <summary>
	/// Must be run with StartCoroutine. It sets sipping before starting SipRoutine, so a second
	/// click cannot start an overlapping sip, and it finishes at once without waiting for the sip.
	/// </summary>
	public IEnumerator TakeOneSip()
	{
		if (sipping || isConsumed)
		{
			yield break;
		}
		sipping = true;
		sipCoroutine = StartCoroutine(SipRoutine());
	}

	/// <summary>
	/// A sip counts only after the full sipDuration, so a sip cut short by ResetSipping is not
	/// counted. With maxSipCount 3, the third completed sip consumes the can. sipSounds needs at
	/// least one clip for the index to be valid.
	/// </summary>
	private IEnumerator SipRoutine()
	{
		handAnimator.SetBool(sipParam, value: true);
		int soundIndex = Random.Range(0, sipSounds.Length);
		source.PlayOneShot(sipSounds[soundIndex]);
		yield return new WaitForSeconds(sipDuration);
		handAnimator.SetBool(sipParam, value: false);
		currentSipCount++;
		CheckDrinkLimit();
		sipping = false;
		sipCoroutine = null;
	}

	/// <summary>
	/// Stops a running sip and lowers the animator flag, leaving the sip count unchanged.
	/// </summary>
	public void ResetSipping()
	{
		if (sipping)
		{
			sipping = false;
			handAnimator.SetBool(sipParam, value: false);
			if (sipCoroutine != null)
			{
				StopCoroutine(sipCoroutine);
				sipCoroutine = null;
			}
		}
	}

	private void CheckDrinkLimit()
	{
		if (currentSipCount >= maxSipCount)
		{
			isConsumed = true;
			OnDrinkFinsh();
		}
	}

	private void OnDrinkFinsh()
	{
	}

	/// <summary>
	/// After the base setup, the can is detached from its parent and hidden.
	/// </summary>
	public override void SetForUse()
	{
		base.SetForUse();
		base.gameObject.transform.parent = null;
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Applies the can's own local pose after the base call, then marks it as held so Update starts
	/// reading input.
	/// </summary>
	public override void GoToPosition(Transform parentTransform)
	{
		base.GoToPosition(parentTransform);
		base.transform.localPosition = holdingPosition;
		base.transform.localRotation = Quaternion.Euler(holdingRotation);
		base.transform.localScale = holdingScale;
		inHand = true;
		firstPersonController.resetZoomIn = true;
	}

	/// <summary>
	/// While a sip is running the base throw is skipped, yet the can is still marked as out of hand
	/// and Update stops handling it.
	/// </summary>
	public override void Throw(Transform throwDirection, float throwSpeed = 200f)
	{
		if (!sipping)
		{
			base.Throw(throwDirection, throwSpeed);
		}
		inHand = false;
		firstPersonController.resetZoomIn = false;
	}

	/// <summary>
	/// Clears the player's held object and both stored and shown control texts directly, then hides
	/// the can.
	/// </summary>
	public void DisableCanWhenSitting(PlayerController scenePlayerController, UIManager uiManager)
	{
		inHand = false;
		firstPersonController.resetZoomIn = false;
		base.transform.parent = null;
		scenePlayerController.currentHoldingObject = null;
		uiManager.ClearStoredControlsText();
		uiManager.ClearControlsText();
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Calls made while the timeout is already active return at once without extending it.
	/// </summary>
	private IEnumerator DialogueTimeout()
	{
		if (!dialogueTimeout)
		{
			dialogueTimeout = true;
			yield return new WaitForSeconds(0.5f);
			dialogueTimeout = false;
		}
	}
}
