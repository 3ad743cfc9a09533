/*
 * Plays truck collision sounds and a crash reaction when the truck's trigger touches something
 * while driving. The sign of the truck's average RPM beyond ±50 selects the front or back sound.
 * The first collision in a window stops the acceleration sound and starts a 20-second timer, so
 * the spoken or subtitle reaction happens at most once per window.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollisionCheck : MonoBehaviour
{
    public TruckController truck;
    public AudioSource frontCollision;
    public AudioSource backCollision;
    public MikeCabin mikeCabin;
    /// <summary>
    /// Starts at -1 so the first collision reacts at once; Update counts down only while the value
    /// is at least -1, so it settles just below -1.
    /// </summary>
    private float collisionSubTimer = -1;

    void Update()
    {
        if (collisionSubTimer >= -1)
        {
            collisionSubTimer -= Time.deltaTime;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Collision effects stop once the RV state is GotUp, and colliders whose name contains
        // "Trigger" are ignored.
        if (truck.rvState == TruckController.RVState.GotUp)
            return;
        if (other.gameObject.name.Contains("Trigger"))
            return;
        // Between -50 and 50 RPM the truck counts as stopped, and nothing plays.
        if (truck.avgRPM > 50)
        {
            frontCollision.Play();
            CollisionSub();
        }
        else if (truck.avgRPM < -50)
        {
            backCollision.Play();
            CollisionSub();
        }
    }

    public void CollisionSub()
    {
        if (collisionSubTimer < 0)
        {
            truck.accelerateAS.Stop();
            collisionSubTimer = 20;
            // Before mikeCabin reports leaving the truck, its crash one-liner plays; after that, a
            // random subtitle shows instead.
            if (!mikeCabin.leftTruck)
            {

                mikeCabin.StartConvoCarCrashOneLiner();
            }
            else
            {
                // Integer Random.Range excludes the upper bound, so rng is 0 or 1 and each
                // subtitle has an equal chance.
                int rng = Random.Range(0, 2);
                if(rng == 0)
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "TruckCollide2"), 5f);
                else if(rng == 1)
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "TruckCollide3"), 5f);
            }
        }
    }
}
