using UnityEngine;

public class TalkativeAchievement : MonoBehaviour
{
}
