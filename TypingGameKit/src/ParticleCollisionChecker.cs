/*
 * Logs the name of each non-trigger collider that particles collide with.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ParticleCollisionChecker : MonoBehaviour
{
    private void OnParticleCollision(GameObject other)
    {
        var collider = other.GetComponent<Collider>();
        // Objects with no Collider, or only a trigger collider, are ignored.
        if (collider != null && !collider.isTrigger)
        {
            Debug.Log(other.gameObject.name);
        }
    }
}
