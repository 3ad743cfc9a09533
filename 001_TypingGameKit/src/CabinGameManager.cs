using UnityEngine;

public class CabinGameManager : GameManager
{
}
