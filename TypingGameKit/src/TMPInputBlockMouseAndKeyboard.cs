using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

/// <summary>
/// this script blockes mouse and keyboard inputs for the input field.
/// Unity has some built in editing features and keyboard shortcuts that come built in the Input field , we don't need those and they conflict.
/// Unity by default lets us Select all the text, Cut and copy, rename text of the field, undo etc.. all of that is blocked using this script
/// Since we are only using the input field to track the players input. Nothing more. 
/// </summary>
[RequireComponent(typeof(TMP_InputField))]
public class TMPInputBlockMouseAndKeyboard : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IDragHandler, IUpdateSelectedHandler
{
 // Reference to the TMP_InputField component
 private TMP_InputField inputField;
 /// <summary>
 /// Cached in Awake; RequireComponent guarantees the input field exists on the same object.
 /// </summary>
 private void Awake()
 {
     inputField = GetComponent<TMP_InputField>();
 }

 private void Update()
 {
     // Runs every frame while focused, so any caret move from clicks or keys is undone on the next
     // frame.
     if (inputField.isFocused)
     {
         // Move the caret to the end of the text
         inputField.caretPosition = inputField.text.Length;
     }
 }

 // Method called when the input field is clicked
 public void OnPointerDown(PointerEventData eventData)
 {
     // Using the event stops the field from placing the caret or starting a selection at the click
     // point.
     eventData.Use(); // Prevent the input field from processing the click

     // Move the caret to the end of the text
     inputField.caretPosition = inputField.text.Length;
 }

 // Method called when the mouse is dragged over the input field
 public void OnDrag(PointerEventData eventData)
 {
     // Drag would otherwise extend a text selection.
     eventData.Use(); // Prevent the input field from processing the drag
 }

 // Handle key events before the input field processes them
 private void OnGUI()
 {
     // OnGUI sees raw key events, so Backspace is consumed on both press and release before the
     // field edits text.
     if (Event.current.type == EventType.KeyDown || Event.current.type == EventType.KeyUp)
     {
         // Block Backspace key events
         if (Event.current.keyCode == KeyCode.Backspace )
         {
             Event.current.Use(); // Consume the event to prevent further processing
         }
     }
 }

 // This method is called by the EventSystem when the input field is selected and this component is active
 public void OnUpdateSelected(BaseEventData eventData)
 {
     if (inputField.isFocused)
     {
         // Event.current may be null outside OnGUI; these Use calls mark the selected update's
         // event data instead.
         if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
         {
             eventData.Use(); // Consume the event to prevent further processing
             }

             // Block backspace key when this field is focused
         if (Input.GetKeyDown(KeyCode.Backspace))
         {
             // Returning here skips the arrow and shortcut checks for the frame Backspace went
             // down.
             eventData.Use(); // Consume the event to prevent further processing
             return; // Exit early to avoid further processing
         }

             // Block arrow keys (left and right)
         if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.LeftArrow))
         {
             eventData.Use(); // Consume the event to prevent further processing
             }


             // Block Ctrl + A (Select All), Ctrl + C (Copy), Ctrl + X (Cut), Ctrl + V (Paste)
         if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand))
         {
                 // Clearing the system clipboard while a modifier is held means a paste has
                 // nothing to insert even if the key gets through.
                 GUIUtility.systemCopyBuffer = "";
                 if (Input.GetKeyDown(KeyCode.C) || Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.V) || Input.GetKeyDown(KeyCode.A))
                 {
                     eventData.Use(); // Consume the event to prevent further processing
                 }
             }
     }
 }
}
