/*
 * Slides a UI window into a dock point and back with DOTween, and tracks its state in open.
 * CloseWindow saves the position, tweens to dockPos while shrinking to 0.1 over 0.2 seconds, then
 * deactivates the object. OpenWindow reactivates it and tweens back at full scale. Both check
 * open, so repeated calls do nothing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UIElements;

public class DockUI : MonoBehaviour
{

    private Vector3 lastPos;
    private RectTransform phoneWindow;
    [HideInInspector] public bool open;
    [SerializeField] Vector3 dockPos = new Vector3(-350, -350, 0);

    public GameObject square;
    public bool thisIsCabin;
    public bool dockAtStart;

    /// <summary>
    /// Any enabling, including the SetActive(true) in OpenWindow, marks the window open, which lets
    /// the CloseWindow call in Start pass its check.
    /// </summary>
    private void OnEnable()
    {
        open = true;
    }

    private void Awake()
    {
        phoneWindow = GetComponent<RectTransform>();
    }

    private void Start()
    {
        if (dockAtStart)
        {
            CloseWindow();
        }
    }

    public void OpenWindow()
    {
        if (!open)
        {
            open = true;

            phoneWindow.transform.gameObject.SetActive(true);
            phoneWindow.DOLocalMove(lastPos, 0.2f).SetEase(Ease.OutQuad);
            phoneWindow.transform.DOScale(1, 0.2f).SetEase(Ease.OutQuad).onComplete = WindowOpened;

            if (thisIsCabin)
            {
                square.SetActive(false);
            }
        }
    }

    public void CloseWindow()
    {
        if (open)
        {
            open = false;
           
            // Saved before moving, so the next OpenWindow returns here rather than to the dock.
            lastPos = phoneWindow.anchoredPosition;
           
            // Resets the scale first, so the shrink always starts from full size.
            phoneWindow.transform.localScale = new Vector3(1, 1, 1);
            phoneWindow.DOLocalMove(dockPos, 0.2f).SetEase(Ease.OutQuad);
            phoneWindow.transform.DOScale(0.1f, 0.2f).SetEase(Ease.OutQuad).onComplete = SetWindowInactive;

            if (thisIsCabin)
            {
                square.SetActive(true);
            }
        }
    }

    public void CloseWindowInstantly()
    {
        if (open)
        {
            // Deactivates at once, and CloseWindow still runs to clear open, save the position and
            // show square.
            SetWindowInactive();
            CloseWindow();
        }
    }

    public void OpenCloseSolo()
    {
        if (open)
        {
            CloseWindow();
        }
        else
        {
            OpenWindow();
        }
    }

    private void SetWindowInactive()
    {
        phoneWindow.transform.gameObject.SetActive(false);
    }

    public void WindowOpened()
    {

    }

    private void Update()
    {

    }
}
