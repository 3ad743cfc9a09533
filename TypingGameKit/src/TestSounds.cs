using PixelCrushers.DialogueSystem;
using UnityEngine;

public class TestSounds : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // In this else-if chain, when several keys go down in one frame only the first one listed
        // starts a conversation.
        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Titles must match conversation titles in the Dialogue System database exactly.
            DialogueManager.StartConversation("Mike Parking Lot");
        }
        else if(Input.GetKeyDown(KeyCode.W))
        {
            DialogueManager.StartConversation("Stranger in Elevator");
        }
        else if (Input.GetKeyDown(KeyCode.E))
        {
            DialogueManager.StartConversation("Mike Roadtrip Conversation");
        }
        else if (Input.GetKeyDown(KeyCode.R))
        {
            DialogueManager.StartConversation("First Conversation at Office");
        }
    }
}
