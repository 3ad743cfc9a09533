/*
 * Testing helper for the road trip scene that exposes a static instance, an intro flag forced off
 * outside global testing, and an optional override of where the car starts along the player path.
 * It also offers the same Shift-plus-key scene shortcuts. Other code reads the override through
 * IsOverridePath and GetOverridePath.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoadTripChecklist : ChecklistBase
{
	/// <summary>
	/// GetOverridePath maps each of these values to a path value.
	/// </summary>
	public enum TestingPoint
	{
		StartAtStart,
		NearBus,
		NearDeer,
		NearBridge,
		CustomPoint
	}

	[SerializeField]
	private RoadTripGameManager roadTripGameManager;

	[SerializeField]
	private bool disableIntro;

	[SerializeField]
	private bool overridePosition;

	[SerializeField]
	private TestingPoint overrideTo;

	[SerializeField]
	private float deerPathPoint = 1400f;

	[SerializeField]
	private float busPathPoint = 1000f;

	[SerializeField]
	private float nearBridgePoint = 340f;

	/// <summary>
	/// The slider range matches the default lengthOfPlayerPath, and GetOverridePath returns this
	/// value unchanged.
	/// </summary>
	[SerializeField]
	[Range(0f, 6470f)]
	private float customPoint = 0.4f;

	[SerializeField]
	private float lengthOfPlayerPath = 6470f;

	private static RoadTripChecklist instance;

	private void OnEnable()
	{
		// Last enabled instance wins; the intro flag can only stay true while global testing is
		// on.
		instance = this;
		if (!ChecklistAccess.IsGlobalTestingEnabled())
		{
			disableIntro = false;
		}
	}

	public static RoadTripChecklist GetInstance()
	{
		return instance;
	}

	public bool DisableIntro()
	{
		return disableIntro;
	}

	public bool IsOverridePath()
	{
		return overridePosition;
	}

	/// <summary>
	/// StartAtStart reads the manager's carStartPoint while the other cases return inspector
	/// values; any enum value without a case returns 0.
	/// </summary>
	public float GetOverridePath()
	{
		switch (overrideTo)
		{
		case TestingPoint.StartAtStart:
			return roadTripGameManager.carStartPoint;
		case TestingPoint.NearBridge:
			return nearBridgePoint;
		case TestingPoint.NearBus:
			return busPathPoint;
		case TestingPoint.NearDeer:
			return deerPathPoint;
		case TestingPoint.CustomPoint:
			return customPoint;
		default:
			return 0f;
		}
	}

	public void Update()
	{
		// Shortcuts need global testing and a held Shift; only the first matching key in the chain
		// acts in a frame.
		if (ChecklistAccess.IsGlobalTestingEnabled() && Input.GetKey(KeyCode.LeftShift))
		{
			if (Input.GetKeyDown(KeyCode.R))
			{
				SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
			}
			else if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				SceneManager.LoadScene("MainMenu");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				SceneManager.LoadScene("OfficeLayout");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha3))
			{
				SceneManager.LoadScene("ParkingLotScene");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha4))
			{
				SceneManager.LoadScene("RoadTripLoop");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha5))
			{
				SceneManager.LoadScene("Pizzeria");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha6))
			{
				SceneManager.LoadScene("CabinScene");
			}
			else if (Input.GetKeyDown(KeyCode.Alpha7))
			{
				SceneManager.LoadScene("CabinSceneDark");
			}
		}
	}
}
