/*
 * Scales an audio source's volume by the player's distance while the player is outside the
 * pizzeria, and restores the original volume when InsidePizzeria is called.
 */
using UnityEngine;

public class PizzeriaTVAudioProximity : MonoBehaviour
{
    [SerializeField] private AudioSource audioSource;
    public Transform player;
    public float maxDistance = 10.0f;
    public float minDistance = 1.0f;
    public float maxOutsideVolume = 1.0f;
    public float minOutsideVolume;
    private float originalVolume = 1.0f;
    public bool playerInsideRange;
    private bool insidePizziera;

    /// <summary>
    /// The original volume is read only when the source comes from GetComponent and has a clip;
    /// otherwise it stays 1.
    /// </summary>
    private void Start()
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
            
            if (audioSource.clip != null)
            {
                originalVolume = audioSource.volume;
            }
        }
    }

    private void Update()
    {
        if (player == null || insidePizziera) { return; }

        
        float distance = Vector3.Distance(transform.position, player.position);

        // False when the player is closer than minDistance, although the volume still stays at its
        // maximum there.
        playerInsideRange = (distance <= maxDistance) && (distance >= minDistance);


        if (distance <= maxDistance)
        {
            // With maxDistance 10 and minDistance 1, a distance of 5.5 gives t 0.5, halfway
            // between the two volumes; closer than minDistance, InverseLerp clamps t to 1.
            float t = Mathf.InverseLerp(maxDistance, minDistance, distance);
            audioSource.volume = Mathf.Lerp(minOutsideVolume, maxOutsideVolume, t);
        }
        else
        {
            audioSource.volume = minOutsideVolume;
        }
    }

    public void InsidePizzeria()
    {
        insidePizziera = true;
        audioSource.volume = originalVolume;
    }
    public void OutsidePizzeria()
    {
        insidePizziera = false;
    }
}
