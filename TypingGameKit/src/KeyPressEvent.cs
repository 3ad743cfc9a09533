using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Fires the event on key down. With onlyOnce the object deactivates, so it fires again only after
/// reactivation.
/// </summary>
public class KeyPressEvent : MonoBehaviour {   
    [SerializeField] private KeyCode keyToPress = KeyCode.Space;
    public bool onlyOnce = true;

    public UnityEvent OnKeyPressed;

    void Update() {
        // Check if the desired key is pressed
        if (Input.GetKeyDown(keyToPress)) {
            // Invoke the event
            OnKeyPressed?.Invoke();

            if (onlyOnce) gameObject.SetActive(false);
        }
    }
}
