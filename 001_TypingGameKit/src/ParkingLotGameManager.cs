using UnityEngine;

public class ParkingLotGameManager : GameManager
{
}
