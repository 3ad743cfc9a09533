/*
 * Testing helper for the pizzeria scene that registers itself as a static instance and acts only
 * while global testing is enabled. In that mode it offers Shift-plus-key shortcuts to reload or
 * switch scenes, plus an optional quit key. It can also apply a chosen start state to the game
 * manager, the indoor audio and two inspector events. Outside testing the intro flag is forced off
 * and every shortcut is ignored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class PizzeriaChecklist : ChecklistBase
{
	/// <summary>
	/// Start states that TestingReset and TestingResetAfterOneFrame apply.
	/// </summary>
	public enum TestingMode
	{
		StartAtStart,
		StartOutside,
		StartInsideWithoutMike
	}

	/// <summary>
	/// Overwritten by whichever instance is enabled last and never cleared here.
	/// </summary>
	private static PizzeriaChecklist instance;

	[field: SerializeField]
	public bool DisableIntro { get; set; }

	[SerializeField]
	private KeyCode quitButton = KeyCode.Alpha1;

	[SerializeField]
	private PizzeriaGameManager pizzeriaGameManager;

	[SerializeField]
	private IndoorAudioHandler indoorAudioHandler;

	[SerializeField]
	private UnityEvent OnTestingInside;

	[SerializeField]
	private UnityEvent OnTestingOutside;

	[SerializeField]
	private bool allowQuitting;

	public TestingMode testingMode;

	private void OnEnable()
	{
		instance = this;
		// DisableIntro can only stay true while global testing is on, so an inspector setting
		// cannot carry over into normal play.
		if (!ChecklistAccess.IsGlobalTestingEnabled())
		{
			DisableIntro = false;
		}
	}

	public static PizzeriaChecklist GetInstance()
	{
		return instance;
	}

	public void Start()
	{
	}

	public void Update()
	{
		if (ChecklistAccess.IsGlobalTestingEnabled())
		{
			// Shift must be held. R reloads the current scene by build index, and digits 1 to 7
			// load scenes by name, which must be in the build settings. Only the first matching
			// key acts in a frame.
			if (Input.GetKey(KeyCode.LeftShift))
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
			// Works without Shift and uses GetKey, so holding the key is enough; it needs both
			// allowQuitting and global testing.
			if (allowQuitting && Input.GetKey(quitButton))
			{
				QuitApplication();
			}
		}
	}

	/// <summary>
	/// Must be run with StartCoroutine; it applies the same state as TestingReset, but only after
	/// the current frame ends, so components set up earlier in that frame have already run.
	/// </summary>
	public IEnumerator TestingResetAfterOneFrame()
	{
		yield return new WaitForEndOfFrame();
		if (ChecklistAccess.IsGlobalTestingEnabled())
		{
			switch (testingMode)
			{
			case TestingMode.StartAtStart:
				indoorAudioHandler.SetVolumeOutsideRoom();
				break;
			case TestingMode.StartOutside:
				pizzeriaGameManager.TestingModeStartOutsideAwake();
				indoorAudioHandler.SetVolumeOutsideRoom();
				OnTestingOutside.Invoke();
				break;
			case TestingMode.StartInsideWithoutMike:
				pizzeriaGameManager.TestingModeStartInsideWithoutMike();
				indoorAudioHandler.SetVolumeInRoom();
				OnTestingInside.Invoke();
				break;
			}
		}
	}

	/// <summary>
	/// Applies the state at once; without global testing it does nothing.
	/// </summary>
	public void TestingReset()
	{
		if (!ChecklistAccess.IsGlobalTestingEnabled())
		{
			return;
		}
		switch (testingMode)
		{
		case TestingMode.StartAtStart:
			indoorAudioHandler.SetVolumeOutsideRoom();
			break;
		case TestingMode.StartOutside:
			pizzeriaGameManager.TestingModeStartOutsideAwake();
			indoorAudioHandler.SetVolumeOutsideRoom();
			OnTestingOutside.Invoke();
			break;
		case TestingMode.StartInsideWithoutMike:
			pizzeriaGameManager.TestingModeStartInsideWithoutMike();
			indoorAudioHandler.SetVolumeInRoom();
			OnTestingInside.Invoke();
			break;
		}
	}

	public void QuitApplication()
	{
		Application.Quit();
	}
}
