/*
 * Drives an array of DockUI windows whose indices match ChatWindowType: 0 Group, 1 Mike, 2 Nora, 3
 * Rick. Every loop here visits indices 0 to Length-2, so the array's last element is never opened
 * or closed by them. The square object tracks whether a chat window was left open.
 */
using UnityEngine;

public class DockManager : MonoBehaviour
{
    [SerializeField]
    private DockUI[] dockUI;

    public GameObject square;

    private bool forceCloseAll;
    /// <summary>
    /// Acts as a toggle: any open window among the looped ones is closed and square is shown. Only
    /// when none were open does the final iteration, i == Length-2, open them all; with five
    /// entries that check runs at i = 3.
    /// </summary>
    public void EngageDock()
    {
        forceCloseAll = false;
        for (int i = 0; i < dockUI.Length-1; i++)
        {
            if (dockUI[i].open)
            {
                dockUI[i].CloseWindow();
                forceCloseAll = true;
            }
            if (!forceCloseAll && i == dockUI.Length- 2)
            {
                Debug.Log("openAllWindows");
                OpenAllWindow();
            }
        }

        if (forceCloseAll)
        {
            square.SetActive(true);
        }
        else
        {
            square.SetActive(false);

        }
    }

    public void OpenAllWindow()
    {
        for (int i = 0; i < dockUI.Length-1; i++)
        {
            dockUI[i].OpenWindow();
        }
    }

    /// <summary>
    /// Instantly closes every looped window except the excluded index. Square stays active only if
    /// the excluded index falls outside the loop.
    /// </summary>
    public void CloseAllTextWindows(int indexOfWindowToExclude = 3)
    {
        bool toggleSqaure = true;
        for(int i = 0; i < dockUI.Length-1; i++)
        {
            if (i != indexOfWindowToExclude)
            {
                dockUI[i].CloseWindowInstantly();
                Debug.Log("Closing window: " + (ChatWindowType)i);
            }
            else
            {
                toggleSqaure = false;

            }
        }
        square.SetActive(toggleSqaure);
    }
    public void OpenChatWindow(ChatWindowType windowType)
    {
        // For example, Nora closes windows 0, 1 and 3, turns square off, then opens window 2.
        switch (windowType)
        {
            case ChatWindowType.Group:

                CloseAllTextWindows(0);
                dockUI[0].OpenWindow();
                break;
            case ChatWindowType.Mike:
                CloseAllTextWindows(1);
                dockUI[1].OpenWindow();
                break;
            case ChatWindowType.Nora:
                CloseAllTextWindows(2);
                dockUI[2].OpenWindow();
                break;
            case ChatWindowType.Rick:
                CloseAllTextWindows(3);
                dockUI[3].OpenWindow();
                break;
            default: return;
        }
    }
    public void CloseChatWindow(ChatWindowType windowType)
    {
        // The enum value is used directly as the array index.
        dockUI[(int)windowType].CloseWindowInstantly();
    }

    public void OpenRickWindow()
    {
        Debug.Log("Opening Rick window");
        OpenChatWindow(ChatWindowType.Rick);
        dockUI[3].OpenWindow();
    }
}
