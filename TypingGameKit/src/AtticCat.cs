using System.Collections;
using UnityEngine;

/// <summary>
/// The cat in the attic: it jumps out at the player, meows, and walks over to eat a carp dropped
/// for it (PURR). Animator "State": 0 idle, 1 walking, 2 eating.
/// </summary>
public class AtticCat : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip meowClip;
    [SerializeField] private string jumpscareState = "Jumpscare";
    [SerializeField] private float walkSpeed = 0.6f;
    [SerializeField] private float eatDistance = 0.3f;
    [SerializeField] private float eatSeconds = 5f;

    private bool isEating;

    /// <summary>
    /// Only the first carp is eaten; it disappears once the cat has finished.
    /// </summary>
    public void CarpDropped(Transform carp)
    {
        if (isEating)
            return;
        isEating = true;
        StartCoroutine(EatCarp(carp));
    }

    IEnumerator EatCarp(Transform carp)
    {
        animator.SetInteger("State", 1);
        // Walks on its own floor level, turning towards the carp.
        Vector3 target = new Vector3(carp.position.x, transform.position.y, carp.position.z);
        while (Vector3.Distance(transform.position, target) > eatDistance)
        {
            transform.rotation = Quaternion.LookRotation(target - transform.position);
            transform.position = Vector3.MoveTowards(transform.position, target, walkSpeed * Time.deltaTime);
            yield return null;
        }

        animator.SetInteger("State", 2);
        PlayMeow();
        yield return new WaitForSeconds(eatSeconds);
        carp.gameObject.SetActive(false);
        animator.SetInteger("State", 0);
        // A fed cat purrs: the PURR achievement, which nothing else unlocks.
        if (steamAch.Instance != null)
        {
            steamAch.Instance.UnlockPurrAch();
        }
    }

    public void PlayMeow()
    {
        audioSource.PlayOneShot(meowClip);
    }

    /// <summary>
    /// Plays the jump-out at once, for testing starts that skip the trigger.
    /// </summary>
    public void TestingModePlayAnimation()
    {
        animator.Play(jumpscareState, 0, 0f);
        PlayMeow();
    }
}
