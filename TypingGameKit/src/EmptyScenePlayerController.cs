/*
 * Player controller for the empty scene that adds nothing to PlayerController's behaviour.
 */
using UnityEngine;

public class EmptyScenePlayerController : PlayerController {


}
