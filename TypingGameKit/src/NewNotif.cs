/*
 * Holds the sender-name and message Text fields that NotifSystem.CreateNewNotif fills.
 */
using Lean.Gui;
using UnityEngine;
using UnityEngine.UI;

public class NewNotif : MonoBehaviour
{

    public Text senderNameText;
    public Text notificationText;
}
