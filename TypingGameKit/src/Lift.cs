using UnityEngine;

/// <summary>
/// Clicking does nothing. The class only makes the lift count as an interactable.
/// </summary>
public class Lift : MonoBehaviour, Iinteractable
{
    GameObject Iinteractable.gameObject => gameObject;

    public void Clicked(System.Action removedFromHand = null)
    {
    }

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
