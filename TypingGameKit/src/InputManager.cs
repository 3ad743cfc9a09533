using System;
using UnityEngine;

/// <summary>
/// Turns the keys into the scene's input events: Escape for the phone and back ("Esc" hints), Space to
/// get up ("SpaceGetUp"), F for the flashlight, G to throw, the right mouse button to zoom (burping at
/// the pizzeria table uses it too), L for the testing key ("CompleteSceneWithLKey") and any key.
/// </summary>
public class InputManager : MonoBehaviour
{
    public event Action OnEsc;
    public event Action OnInteractPhone;
    public event Action OnGetUp;
    public event Action OnFlashlight;
    public event Action OnThrow;
    public event Action OnZoom;
    public event Action OnTestKey;
    public event Action OnAnyKey;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnEsc?.Invoke();
            OnInteractPhone?.Invoke();
        }
        if (Input.GetKeyDown(KeyCode.Space)) OnGetUp?.Invoke();
        if (Input.GetKeyDown(KeyCode.F)) OnFlashlight?.Invoke();
        if (Input.GetKeyDown(KeyCode.G)) OnThrow?.Invoke();
        if (Input.GetMouseButtonDown(1)) OnZoom?.Invoke();
        if (Input.GetKeyDown(KeyCode.L)) OnTestKey?.Invoke();
        if (Input.anyKeyDown) OnAnyKey?.Invoke();
    }
}
