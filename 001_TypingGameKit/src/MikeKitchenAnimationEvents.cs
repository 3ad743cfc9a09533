using UnityEngine;

public class MikeKitchenAnimationEvents : MonoBehaviour
{
}
