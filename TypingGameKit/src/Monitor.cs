/*
 * Forwards a click on the monitor to the TableManager found among this object's parents at Start.
 */
using UnityEngine;

public class Monitor : MonoBehaviour, Iinteractable
{
	GameObject Iinteractable.gameObject { get { return gameObject; } }

	private TableManager tableManager;

	public void Start()
	{
		tableManager = GetComponentInParent<TableManager>();
	}

	void Iinteractable.Clicked(System.Action removedFromHand)
	{
		tableManager.MonitorClicked();
	}
}
