using System;
using UnityEngine;

/// <summary>
/// The cursor of the Jenga drag minigame. A click on the start area puts it there and starts the
/// drag; it then follows the mouse across the level's plane until the button is let go, and reports
/// what it touches: the level's walls, its collectibles and its safe area (tagged "SafeArea").
/// </summary>
public class JengaDragMiniGameCursor : MonoBehaviour
{
    private const string SafeAreaTag = "SafeArea";

    [SerializeField] private AudioSource scratchAudioSource;

    public event Action OnDragStarted;
    public event Action OnCollidedWithWall;
    public event Action OnResetCursorPosition;
    public event Action OnEnteredSafeArea;
    public event Action OnExitedSafeArea;
    public event Action<GameObject> OnCollectedCollectible;

    public bool IsDragging { get; set; }

    /// <summary>
    /// Called by the start area with its own position.
    /// </summary>
    public void OnMouseClicked(Vector3 position)
    {
        transform.position = position;
        IsDragging = true;
        scratchAudioSource.Play();
        OnDragStarted?.Invoke();
    }

    public void StopScratchSound()
    {
        scratchAudioSource.Stop();
    }

    /// <summary>
    /// Letting go mid-drag sends the cursor back: the round starts over. A lost round has already
    /// stopped the drag, so letting go then does nothing.
    /// </summary>
    private void Update()
    {
        if (!IsDragging)
            return;

        if (!Input.GetMouseButton(0))
        {
            IsDragging = false;
            StopScratchSound();
            OnResetCursorPosition?.Invoke();
            return;
        }

        // The cursor stays on its own plane, facing along its forward axis.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        float facing = Vector3.Dot(ray.direction, transform.forward);
        if (Mathf.Approximately(facing, 0f))
            return;
        float distance = Vector3.Dot(transform.position - ray.origin, transform.forward) / facing;
        transform.position = ray.origin + ray.direction * distance;
    }

    /// <summary>
    /// Walls and collectibles are known from the level they belong to.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (!IsDragging)
            return;

        if (other.CompareTag(SafeAreaTag))
        {
            OnEnteredSafeArea?.Invoke();
            return;
        }

        JengaDragMiniGameLevel level = other.GetComponentInParent<JengaDragMiniGameLevel>();
        if (level == null)
            return;

        if (Array.IndexOf(level.levelColliders, other) >= 0)
        {
            OnCollidedWithWall?.Invoke();
        }
        else if (level.collectibles.Contains(other.gameObject))
        {
            OnCollectedCollectible?.Invoke(other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (IsDragging && other.CompareTag(SafeAreaTag))
        {
            OnExitedSafeArea?.Invoke();
        }
    }
}
