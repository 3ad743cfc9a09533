using UnityEngine;

public class OfficeLayoutPlayerController : PlayerController
{
}
