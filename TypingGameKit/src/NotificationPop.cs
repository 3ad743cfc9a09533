using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the name and count labels of a notification pop-up.
/// </summary>
public class NotificationPop : MonoBehaviour
{
    public Text name;
    public Text textNumber;
}
