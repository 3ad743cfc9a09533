/*
 * A seat or bed the player can use: clicking it through Iinteractable sends the player controller
 * to its sit point with the movement that matches its type. Beds also cast a ray from the mouse
 * each frame while the player walks freely; they show a prompt on hover and act on a left click
 * directly, without going through Clicked.
 */
using System;
using UnityEngine;

public class CabinSittablePlace : MonoBehaviour, Iinteractable
{
	private void Start()
	{
		// The as cast yields null when the controller instance is not a CabinPlayerController.
		this.playerController = PlayerController.GetInstance() as CabinPlayerController;
	}

	GameObject Iinteractable.gameObject
	{
		get
		{
			return base.gameObject;
		}
	}

	private void Update()
	{
		// Only bed types poll on hover, and only while the first-person controller is active and
		// enabled.
		if ((this.type == SitPlaceType.SittingBed || this.type == SitPlaceType.LayingBed) && this.playerController.firstPersonController.isActiveAndEnabled)
		{
			this.HandleRaycastLogic();
		}
	}

	private void HandleRaycastLogic()
	{
		RaycastHit raycastHit;
		// The ray runs from the mouse through the main camera, limited to 2 units and to
		// layerMask.
		if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out raycastHit, 2f, this.layerMask))
		{
			if (raycastHit.collider.gameObject == base.gameObject)
			{
				if (this.type == SitPlaceType.LayingBed)
				{
					this.playerController.ShowSleepOnBedControlsText();
					this.controlsTextIsCleared = false;
					if (Input.GetMouseButtonDown(0))
					{
						this.playerController.SleepOnBed();
					}
				}
				if (this.type == SitPlaceType.SittingBed)
				{
					this.playerController.ShowSitOnBedControlsText();
					this.controlsTextIsCleared = false;
					if (!Input.GetMouseButtonDown(0))
					{
						return;
					}
					this.playerController.SitOnBed(this.playerSitPoint);
				}
			}
			else if (!this.controlsTextIsCleared)
			{
				// Hovering something else, or nothing (below), clears the prompt once.
				// controlsTextIsCleared stops ClearControlsText from being called every frame, and
				// it is reset whenever the prompt is shown again.
				this.playerController.ClearControlsText();
				this.controlsTextIsCleared = true;
				return;
			}
		}
		else if (!this.controlsTextIsCleared)
		{
			this.playerController.ClearControlsText();
			this.controlsTextIsCleared = true;
		}
	}

	/// <summary>
	/// Changing the type at runtime changes both the action Clicked takes and whether Update polls
	/// on hover.
	/// </summary>
	public void ChangeType(SitPlaceType sittablePlaceType)
	{
		this.type = sittablePlaceType;
	}

	public void Clicked(Action removedFromHand = null)
	{
		// The click is ignored while the place is not interactable. The testing-mode methods below
		// skip this check.
		if (this.isInteractable)
		{
			switch (this.type)
			{
			case SitPlaceType.Couch:
				this.playerController.MoveToCouch(this.playerSitPoint);
				return;
			case SitPlaceType.DiningTable:
				this.playerController.MoveToDiningTable(this.playerSitPoint);
				return;
			case SitPlaceType.BasementTable:
				this.playerController.MoveToBasementTable(this.playerSitPoint);
				return;
			case SitPlaceType.SittingBed:
				this.playerController.SitOnBed(this.playerSitPoint);
				return;
			case SitPlaceType.LayingBed:
				this.playerController.SleepOnBed();
				return;
			default:
				Debug.Log("Switch Case Called with wrong case");
				return;
			}
		}
	}

	public void SetCollidersActive(bool value)
	{
		foreach (BoxCollider boxCollider in this.colliders)
		{
			boxCollider.enabled = value;
		}
	}

	public void SetInteractable(bool value)
	{
		this.isInteractable = value;
		// Places that are not interactable move to TransparentFX, along with their collider
		// objects, so raycasts whose mask leaves that layer out stop hitting them.
		base.gameObject.layer = (value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("TransparentFX"));
		foreach (BoxCollider boxCollider in this.colliders)
		{
			boxCollider.gameObject.layer = (value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("TransparentFX"));
		}
	}

	public void TestingModeStartOnDiningTableAfterOvenStart()
	{
		this.playerController.MoveToDiningTable(this.playerSitPoint);
	}

	public void TestingModeStartOnBasementTableAfterOvenStart()
	{
		this.playerController.MoveToBasementTable(this.playerSitPoint);
	}

	[SerializeField]
	private Transform playerSitPoint;

	[SerializeField]
	private bool isInteractable = true;

	[SerializeField]
	private SitPlaceType type;

	[SerializeField]
	private BoxCollider[] colliders;

	[SerializeField]
	private LayerMask layerMask;

	private CabinPlayerController playerController;

	private bool controlsTextIsCleared;
}
