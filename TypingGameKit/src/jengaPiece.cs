/*
 * Makes one tower block an Iinteractable piece. Initialize hands it audio, outline colors, its row
 * and column and its JengaController. Hovering shows an outline and plays a hover sound at a
 * random pitch, and mouse down marks the block selected so the outline stays after the pointer
 * leaves. MoveJengaPieceOut slides the block along the direction given to SetMoveOutDirection,
 * then tells the controller to switch to DragBlock with this block selected.
 * RecordOriginalPosition and ResetToOriginalPosition save and restore its pose.
 */
using System;
using DG.Tweening;
using EPOOutline;
using UnityEngine;

public class JengaPiece : MonoBehaviour, Iinteractable
{
    public int Row { get; private set; }
    public int Column { get; private set; }

    [SerializeField]
    public bool HasMovedOut { get; set; }
    [SerializeField] private bool isInteractable;

    private Outlinable outline;
    private MeshRenderer meshRenderer;
    private Rigidbody rb;
    private Material originalMaterial;
    private AudioSource hoverAudioSource;
    private AudioSource dragAudioSource;
    private AudioClip hoverSFXClip;
    private AudioClip dragSFXClip;
    private float dragSFXVolume;
    private float minHoverSFXPitch;
    private float maxHoverSFXPitch;
    private float hoverSFXVolume;
    private float moveOutAmount;

    private Color frontOutlineColor;
    private Color backOutlineColor;
    private Color outlineFillColor;
    private Color mikeSelectFrontOutlineColor;
    private Color mikeSelectBackOutlineColor;
    private Color mikeSelectOutlineFillColor;
    private JengaController jengaController;
    private Vector3 moveOutDirection;
    private Vector3 originalPosition;
    private Vector3 originalScale;
    private bool originalPositionRecorded = false;
    private Quaternion originalRotation;
    private bool isSelected;
    /// <summary>
    /// Caches the outline, rigidbody and renderer, and starts with the outline hidden; Initialize
    /// configures the outline, so Start must have run first.
    /// </summary>
    void Start()
    {
        outline = GetComponent<Outlinable>();
        rb = GetComponent<Rigidbody>();
        outline.enabled = false;
        outline.RenderStyle = RenderStyle.FrontBack;
        meshRenderer = GetComponent<MeshRenderer>();
        originalMaterial = meshRenderer.material;
    }

    /// <summary>
    /// Loads the color-fill shader from Resources on every call and sets its _PublicColor; the
    /// front and back colors are set directly.
    /// </summary>
    private void SetupOutlineColors(Color frontOutlineColor, Color backOutlineColor, Color outlineFillColor)
    {
        outline.FrontParameters.Color = frontOutlineColor;
        outline.BackParameters.Color = backOutlineColor;
        outline.BackParameters.FillPass.Shader = Resources.Load<Shader>("Easy performant outline/Shaders/Fills/ColorFill");
        outline.BackParameters.FillPass.SetColor("_PublicColor", outlineFillColor);
    }
    public void Initialize(
        JengaController jengaController, AudioSource hoverAudioSource,
        AudioSource dragAudioSource, AudioClip hoverSFX,
        float minHoverSFXPitch, float maxHoverSFXPitch,
        float hoverSFXVolume, AudioClip dragSFX, float dragSFXVolume,
        float moveOutAmount, Color frontOutlineColor, Color backOutlineColor,
        Color outlineFillColor, Color mikeSelectFrontOutlineColor,
        Color mikeSelectBackOutlineColor, Color mikeSelectOutlineFillColor,
        int row, int column)
    {
        this.jengaController = jengaController;
        this.hoverAudioSource = hoverAudioSource;
        this.hoverSFXClip = hoverSFX;
        this.minHoverSFXPitch = minHoverSFXPitch;
        this.maxHoverSFXPitch = maxHoverSFXPitch;
        this.hoverSFXVolume = hoverSFXVolume;


        this.dragAudioSource = dragAudioSource;
        this.dragSFXClip = dragSFX;
        this.dragSFXVolume = dragSFXVolume;

        this.moveOutAmount = moveOutAmount;
        this.frontOutlineColor = frontOutlineColor;

        this.backOutlineColor = backOutlineColor;
        this.outlineFillColor = outlineFillColor;
        this.mikeSelectFrontOutlineColor = mikeSelectFrontOutlineColor;
        this.mikeSelectBackOutlineColor = mikeSelectBackOutlineColor;
        this.mikeSelectOutlineFillColor = mikeSelectOutlineFillColor;
        Row = row;
        Column = column;
        SetupOutlineColors(frontOutlineColor, backOutlineColor, outlineFillColor);
    }
    public void Clicked(Action removedFromHand = null)
    {

    }
    private void OnMouseEnter()
    {
        if (isInteractable)
        {
            PlayHoverSound();
            SetToHoverMaterial();
        }
    }
    /// <summary>
    /// The outline stays while the block is selected or moved out.
    /// </summary>
    private void OnMouseExit()
    {
        if (!HasMovedOut && !isSelected && isInteractable)
        {
            SetToOriginalMaterial();
        }
    }
    void OnMouseDown()
    {
        if (isInteractable)
        {
            SetToHoverMaterial();
            isSelected = true;
        }
    }
    /// <summary>
    /// Once the block has moved out, this method and SetToOriginalMaterial leave the outline as it
    /// is.
    /// </summary>
    public void SetToHoverMaterial()
    {
        if (isInteractable)
        {
            if (!HasMovedOut)
            {
                outline.enabled = true;
            }
        }
    }

    /// <summary>
    /// Reapplies the regular outline colors, undoing any set by SetToMikeSelectMaterial, before
    /// showing the outline.
    /// </summary>
    public void SetToSelectMaterial()
    {
        if (isInteractable)
        {
            if (!HasMovedOut)
            {
                Color finalColor;
                finalColor = frontOutlineColor;
                SetupOutlineColors(finalColor, backOutlineColor, outlineFillColor);
                outline.enabled = true;
            }
        }
    }

    public void SetToOriginalMaterial()
    {

        if (!HasMovedOut)
        {
            outline.enabled = false;
        }
    }

    /// <summary>
    /// Unlike the other material methods, this ignores isInteractable and HasMovedOut. Its colors
    /// stay until SetToSelectMaterial reapplies the regular ones.
    /// </summary>
    public void SetToMikeSelectMaterial()
    {
        SetupOutlineColors(mikeSelectFrontOutlineColor, mikeSelectBackOutlineColor, mikeSelectOutlineFillColor);
        outline.enabled = true;

    }

    /// <summary>
    /// Saves position, rotation and scale only on the first call, so later calls cannot overwrite
    /// the starting pose.
    /// </summary>
    public void RecordOriginalPosition()
    {
        if (!originalPositionRecorded)
        {
            originalPosition = transform.position;
            originalRotation = transform.rotation;
            originalScale = transform.localScale;
            originalPositionRecorded = true;
        }
    }

    /// <summary>
    /// Also clears the moved-out and selected states and makes the rigidbody kinematic, so physics
    /// no longer moves the block.
    /// </summary>
    public void ResetToOriginalPosition()
    {
        HasMovedOut = false;
        isSelected = false;
        rb.isKinematic = true;
        transform.position = originalPosition;
        transform.rotation = originalRotation;
        transform.localScale = originalScale;

    }

    public void SetMoveOutDirection(Vector3 direction)
    {
        moveOutDirection = direction;
    }
    /// <summary>
    /// Acts once until ResetToOriginalPosition clears HasMovedOut. Example: direction (1,0,0) with
    /// moveOutAmount 0.5 tweens the block 0.5 units along x over 0.7 seconds. HasMovedOut is set at
    /// once, not when the tween ends.
    /// </summary>
    public void MoveJengaPieceOut()
    {
        if (!HasMovedOut)
        {
            SetToSelectMaterial();
            PlayDragSound();
            Vector3 targetPos = transform.position + moveOutDirection * moveOutAmount;
            transform.DOMove(targetPos, 0.7f);
            HasMovedOut = true;
            jengaController.ChangeState(JengaController.State.DragBlock, true);
            jengaController.SetSelectedJengaPiece(this);
        }
    }

    /// <summary>
    /// Hides the outline first; a non-interactable block goes on the Ignore Raycast layer, so
    /// raycasts and mouse events skip it.
    /// </summary>
    public void SetInteractable(bool value)
    {
        SetToOriginalMaterial();
        isInteractable = value;
        this.gameObject.layer = value == true ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");
    }

    public void SetRigidbodyKinematic(bool value)
    {
        rb.isKinematic = value;
    }
    /// <summary>
    /// Each hover picks a new pitch between minHoverSFXPitch and maxHoverSFXPitch on the shared
    /// source; a missing source only logs.
    /// </summary>
    private void PlayHoverSound()
    {
        if (hoverAudioSource != null)
        {
            hoverAudioSource.pitch = UnityEngine.Random.Range(minHoverSFXPitch, maxHoverSFXPitch);
            hoverAudioSource?.PlayOneShot(hoverSFXClip, hoverSFXVolume);
        }
        else if (hoverAudioSource == null)
        {
            Debug.Log("Hover Audiosource is not assigned in the Jenga Controller");

        }
    }

    private void PlayDragSound()
    {
        if (dragAudioSource != null)
        {

            dragAudioSource?.PlayOneShot(dragSFXClip, dragSFXVolume);
        }
        else
        {
            Debug.Log("Drag Audiosource is not assigned in the Jenga Controller");

        }
    }

    GameObject Iinteractable.gameObject => gameObject;
}
