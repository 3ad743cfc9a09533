using UnityEngine;

public class PizzeriaPlayerController : PlayerController
{
}
