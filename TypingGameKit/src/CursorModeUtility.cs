using UnityEngine;

/// <summary>
/// This is used a lot so i figured a utility would come in handy
/// </summary>
public static class CursorModeUtility
{
    /// <summary>
    /// In gameplay modes hides and binds the cursor
    /// </summary>
    public static void HideCursor()
    {
        // Locked keeps the hidden cursor at the window centre, as gameplay camera control expects.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    /// <summary>
    /// Releases the cursor lock without showing it, keeping it confined to the game window
    /// </summary>
    public static void UnBindCursor()
    {
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Confined;
    }

    /// <summary>
    /// This is a more UI oriented show cursor, it is visible and confined to the game window
    /// </summary>
    public static void ShowCursor()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.Confined;
    }
}
