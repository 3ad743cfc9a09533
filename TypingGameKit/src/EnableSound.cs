/*
 * Pressing P enables or disables this object's AudioSource.
 */
using UnityEngine;

public class EnableSound : MonoBehaviour
{
	public AudioSource pSound;
	void Start ()
	{
	    // Overwrites any Inspector assignment with this object's own AudioSource.
	    pSound = GetComponent<AudioSource>();
	}

 
	void Update () {
	    if (Input.GetKeyUp(KeyCode.P)) 
	    {
	        pSound.enabled = !pSound.enabled;
	        
	    }
	}
}
