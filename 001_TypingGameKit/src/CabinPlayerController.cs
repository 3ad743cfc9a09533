using UnityEngine;

public class CabinPlayerController : PlayerController
{
}
