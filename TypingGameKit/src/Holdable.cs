using System.Collections;
using UnityEngine;

/// <summary>
/// Base of every object the player can carry: GoToPosition puts it in a hand (parented, kinematic),
/// Throw lets it fly off along the given transform's forward, SetForUse marks it as put to use and
/// takes it out of the player's hand.
/// </summary>
public class Holdable : MonoBehaviour
{
    protected PlayerController playerController;
    public Rigidbody rBody;
    protected AudioSource source;
    /// <summary>
    /// Set by SetForUse; dispensers skip an item that is in use, and a cup in use cannot be picked up.
    /// </summary>
    protected bool inUse;

    [SerializeField] private float throwSoundDelay = 0.5f;

    /// <summary>
    /// Subclasses with their own private Start hide this one, so they set these fields themselves.
    /// </summary>
    internal virtual void Start()
    {
        if (playerController == null) playerController = PlayerController.GetInstance();
        if (rBody == null) rBody = GetComponent<Rigidbody>();
        if (source == null) source = GetComponent<AudioSource>();
    }

    public bool IsInUse()
    {
        return inUse;
    }

    public virtual void SetForUse()
    {
        inUse = true;
        PlayerController player = PlayerController.GetInstance();
        if (player.currentHoldingObject == this) player.currentHoldingObject = null;
        if (player.currentHoldingObjectLeft == this) player.currentHoldingObjectLeft = null;
    }

    /// <summary>
    /// Subclasses apply their own hold pose after this base call.
    /// </summary>
    public virtual void GoToPosition(Transform parentTransform)
    {
        if (Body() != null) rBody.isKinematic = true;
        transform.SetParent(parentTransform);
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
    }

    public virtual void Throw(Transform throwDirection, float throwSpeed = 200)
    {
        transform.parent = null;
        Body().isKinematic = false;
        rBody.AddForce(throwDirection.forward * throwSpeed);
        StartCoroutine(ThrowSound());
    }

    /// <summary>
    /// Plays the object's own clip (its AudioSource's) a moment after it leaves the hand, as it lands.
    /// </summary>
    protected IEnumerator ThrowSound()
    {
        yield return new WaitForSeconds(throwSoundDelay);
        if (source == null) source = GetComponent<AudioSource>();
        if (source != null) source.Play();
    }

    private Rigidbody Body()
    {
        if (rBody == null) rBody = GetComponent<Rigidbody>();
        return rBody;
    }
}
