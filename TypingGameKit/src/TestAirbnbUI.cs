using UnityEngine;

public class TestAirbnbUI : MonoBehaviour
{
    public ComputerManager computerManager;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Every press of Q calls InitComputer again.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            computerManager.InitComputer();
        }
    }
}
