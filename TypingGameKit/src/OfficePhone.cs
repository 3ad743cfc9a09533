/*
 * Drives a desk phone: clicks go to the TableManager found in the parents at Start, and callers
 * start and stop a ringing coroutine that blinks the phone's emissive material and lights on a
 * three-second cycle. StartPhoneRinging sets isPhoneRinging, which the coroutine checks every
 * frame. StopPhoneRinging clears it, so the loop ends and plays the pickup sound.
 * ForceStopThePhoneRinging halts the coroutine and does the same cleanup at once. EndCall then
 * turns the emission and point light off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficePhone : MonoBehaviour, Iinteractable
{
	GameObject Iinteractable.gameObject { get { return gameObject; } }

	private TableManager tableManager;

	public AudioSource ringingAS;
	public AudioSource phonePickupAS;
	public AudioSource phoneHangupAS;
	public AudioSource phoneBeepAS;

	public bool isPhoneRinging;
	private Coroutine ringingCor;
	public MeshRenderer phoneMesh;
	public Material phoneMaterialEmOff;
	public Material phoneMaterialEmOn;

	public GameObject pointLight;
	public Light HaloLight;



	public void Start()
	{
		tableManager = GetComponentInParent<TableManager>();
	}

	void Iinteractable.Clicked(System.Action removedFromHand)
	{
		tableManager.PhonePicked();
	}



	public void StartPhoneRinging()
	{
		isPhoneRinging = true;
		ringingCor = StartCoroutine(Ringing());
	}

	public void StopPhoneRinging()
	{
		isPhoneRinging = false;
	}

	IEnumerator Ringing()
	{
		ringingAS.Play();
		phoneMesh.material = phoneMaterialEmOn;
		pointLight.SetActive(true);
		HaloLight.gameObject.SetActive(true);

		float timer = 0;
		bool isEmOn = true;

		// The lights stay on for the first 1.8 s of each cycle and stay off until 3.0 s, when the
		// timer resets and they turn back on.
		while (isPhoneRinging)
		{

			timer += Time.deltaTime;


			if (timer > 1.8f)
			{
				if(isEmOn)
				{
					isEmOn = false;
					phoneMesh.material = phoneMaterialEmOff;
					pointLight.SetActive(false);
					HaloLight.gameObject.SetActive(false);
				}
			}

			if (timer > 3.0f)
			{
				timer = 0;
				phoneMesh.material = phoneMaterialEmOn;
				isEmOn = true;
				pointLight.SetActive(true);
				HaloLight.gameObject.SetActive(true);
			}


			float distance = Vector3.Distance(tableManager.firstPersonController.transform.position, transform.position);

			if (distance > 10) distance = 10;

			// Halo brightness grows with the player's distance, capped at 10 units: at 4 units the
			// intensity is 0.4, and at 10 or more it is 1.
			HaloLight.intensity = Mathf.Lerp(0, 1, distance / 10);

			yield return null;
		}

		ringingAS.Stop();
		phonePickupAS.Play();
		phoneMesh.material = phoneMaterialEmOn;
		pointLight.SetActive(true);
		HaloLight.gameObject.SetActive(false);
	}


	public void ForceStopThePhoneRinging()
	{
		

		isPhoneRinging = false;
		StopCoroutine(ringingCor);

		ringingAS.Stop();
		phonePickupAS.Play();
		phoneMesh.material = phoneMaterialEmOn;
		pointLight.SetActive(true);
		HaloLight.gameObject.SetActive(false);
	}


	public void EndCall()
	{
		phoneMesh.material = phoneMaterialEmOff;
		pointLight.SetActive(false);
	}
}
