/*
 * Runs a drag-to-loop mini-game on one level chosen at random. Initialize picks and places the
 * level, and from then on the cursor's events drive play. Starting a drag refills the scratch card
 * and turns on its input. Leaving and re-entering the safe area tints the border, each pickup
 * lowers a counter, and touching a wall loses the round. The first collectible taken is hidden and
 * then shown again, enlarged, once three have been taken, so the path must come back to it; a win
 * raises the level, a loss shakes it and drops it, and ResetMiniGame restores everything for
 * another try.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;

public class JengaDragMiniGameController : MonoBehaviour
{
    [Header("Sprites and Fill Related")]
    [SerializeField] private GameObject fillSprite;
    [SerializeField] private ScratchCardAsset.ScratchCardManager scratchCard;
    [SerializeField] private Color normalBorderColor;
    [SerializeField] private Color closeToEdgeBorderColor;
    [SerializeField] private Color failBorderColor;
    [SerializeField] private Color winBorderColor;
    [SerializeField] private float borderColorLerpDuration = 0.5f;
    [Header("Level Specific Stuff")]
    [SerializeField] private Transform rightOrientationParent;
    [SerializeField] private Transform leftOrientationParent;
    [SerializeField] private Transform rightFallPoint;
    [SerializeField] private Transform leftFallPoint;
    [SerializeField] private Transform rightMoveUpPoint;
    [SerializeField] private Transform leftMoveUpPoint;
    /// <summary>
    /// Candidate levels; Initialize picks one at random and SetCurrentLevel keeps only that one
    /// active.
    /// </summary>
    [SerializeField] private JengaDragMiniGameLevel[] levels;
    [SerializeField] private JengaDragMiniGameLevel currentLevel;
    /// <summary>
    /// Working copy of the current level's collectibles, rebuilt by SetCurrentLevel and
    /// ResetMiniGame; the reshown first collectible is appended to it, and the next rebuild drops
    /// that extra entry.
    /// </summary>
    [SerializeField] private List<GameObject> levelCollectibles;
    [Header("Cursor Related")]
    [SerializeField] private JengaDragMiniGameCursor cursor;
    /// <summary>
    /// Overwritten by SetCurrentLevel with the chosen level's start point; ResetMiniGame moves the
    /// cursor here.
    /// </summary>
    [SerializeField] private Transform cursorStartPoint;
    [Header("Audio Related")]
    [SerializeField] private AudioSource audioSource;
    [SerializeField] private AudioClip winSFX;
    [SerializeField] private float winSFXVolume;
    [SerializeField] private AudioClip loseSFX;
    [SerializeField] private float loseSFXVolume;

    [Header("Debug")]
    [SerializeField] private TMP_Text statusText;

    public event Action OnMiniGameStarted;
    public event Action OnMiniGameWon;
    public event Action OnMiniGameLost;

    /// <summary>
    /// Pickups still needed to win; it starts at the collectible count and goes back up by one when
    /// the first collectible is shown again.
    /// </summary>
    private int collectiblesRemaining;

    /// <summary>
    /// Last safe-area tint tween, kept so a wall hit can kill it before applying the fail color;
    /// otherwise a running tween could repaint the border afterwards.
    /// </summary>
    private Tween borderSpriteTween;

    private GameObject firstCollectible;
    private Vector3 firstCollectibleOriginalPos;
    private Vector3 fillSpriteOriginalPosition;
    private Vector3 firstCollectibleOriginalScale;

    /// <summary>
    /// These two flags make the remember-then-reshow step happen once per attempt; ResetMiniGame
    /// clears both.
    /// </summary>
    private bool firstCollectibleCollected;
    private bool firstCollectibleReactivated;
    private bool isRightOriented;
    private bool hasMiniGameStarted;
    /// <summary>
    /// gameLost and hasWon end the round: they block the safe-area tints, and hasWon also makes
    /// later wall hits ignored.
    /// </summary>
    private bool gameLost;
    private bool hasWon;

    /// <summary>
    /// Subscribes to the cursor's events once; all gameplay after Initialize runs from these
    /// callbacks.
    /// </summary>
    private void Awake()
    {
        statusText.gameObject.SetActive(false);

        cursor.OnDragStarted += Cursor_OnDragStarted;
        cursor.OnCollidedWithWall += Cursor_OnCollidedWithWall;
        cursor.OnResetCursorPosition += Cursor_OnResetCursorPosition;
        cursor.OnCollectedCollectible += Cursor_OnCollectedCollectible;
        cursor.OnEnteredSafeArea += Cursor_OnEnteredSafeArea;
        cursor.OnExitedSafeArea += Cursor_OnExitedSafeArea;
    }
    void Update()
    {
    }

    /// <summary>
    /// Debug restart on Q: clears the win flag, resets the round and snaps the level back to its
    /// orientation anchor.
    /// </summary>
    private void HandleDebug()
    {
        if (Input.GetKeyDown(KeyCode.Q))
        {
            hasWon = false;
            ResetMiniGame();
            SetLevelToOriginalPosition();
        }

    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
    /// levels.Length - 1. SetCurrentLevel runs before ResetMiniGame so the reset rebuilds the
    /// collectibles of the newly chosen level.
    /// </summary>
    public void Initialize(bool isRightDirection)
    {
        SetCurrentLevel(UnityEngine.Random.Range(0, levels.Length));
        ResetMiniGame();

        hasWon = false;
        isRightOriented = isRightDirection;
        OnMiniGameStarted?.Invoke();
        if (isRightDirection)
        {
            currentLevel.transform.SetPositionAndRotation(rightOrientationParent.position, rightOrientationParent.rotation);
        }
        else
        {
            currentLevel.transform.SetPositionAndRotation(leftOrientationParent.position, leftOrientationParent.rotation);
        }
    }
    #region Cursor Events
    /// <summary>
    /// Tints apply only during a live round, so after a win or a loss the border keeps its win or
    /// fail color.
    /// </summary>
    private void Cursor_OnExitedSafeArea()
    {
        if (hasMiniGameStarted && !gameLost && !hasWon)
            borderSpriteTween = currentLevel.borderSprite.DOColor(closeToEdgeBorderColor, borderColorLerpDuration);
    }

    private void Cursor_OnEnteredSafeArea()
    {

        if (hasMiniGameStarted && !gameLost && !hasWon)
            borderSpriteTween = currentLevel.borderSprite.DOColor(normalBorderColor, borderColorLerpDuration);
    }

    /// <summary>
    /// Hides the picked-up object and counts it. Example with five collectibles: the counter goes
    /// 5, 4, 3, 2. At 2 (Count - 3) the first one reappears at 1.5 times scale and the counter
    /// returns to 3, so three more pickups, including that one, reach 0 and win. With two
    /// collectibles, 0 is reached without that step.
    /// </summary>
    private void Cursor_OnCollectedCollectible(GameObject obj)
    {
        if (!firstCollectibleCollected)
        {
            // Only an object from the level's list is remembered as the first collectible.
            if (levelCollectibles.Contains(obj))
            {
                firstCollectible = obj;
                firstCollectibleOriginalPos = obj.transform.position;

                firstCollectibleOriginalScale = obj.transform.localScale;
                firstCollectibleCollected = true;
            }
        }
        obj.SetActive(false);
        collectiblesRemaining--;


        // The reshow check runs before the win check, so with three collectibles the third pickup
        // brings the first one back instead of winning.
        if (!firstCollectibleReactivated && collectiblesRemaining == currentLevel.collectibles.Count - 3)
        {
            firstCollectibleReactivated = true;
            firstCollectible.SetActive(true);
            firstCollectible.transform.localScale = Vector3.one * 1.5f;
            levelCollectibles.Add(firstCollectible);
            collectiblesRemaining++;
        }

        if (collectiblesRemaining <= 0)
        {
            statusText.text = "Game Won";
            TweenLevelUp();
            OnMiniGameWon?.Invoke();

        }

    }

    /// <summary>
    /// Each drag start refills the scratch card and marks the round started; once the round is
    /// lost, the fill sprite stays hidden.
    /// </summary>
    private void Cursor_OnDragStarted()
    {
        if (currentLevel != null)
        {
            statusText.gameObject.SetActive(true);
            statusText.text = "Make a Loop";
            scratchCard.InputEnabled = true;
            scratchCard.FillScratchCard();
            hasMiniGameStarted = true;
            if (!gameLost)
                fillSprite.SetActive(true);
        }

    }

    private void Cursor_OnResetCursorPosition()
    {
        ResetMiniGame();
    }

    /// <summary>
    /// Any wall hit before a win shows the fail color, killing the running tint first. The sound,
    /// shake, fall and OnMiniGameLost happen only on the first hit, guarded by gameLost.
    /// </summary>
    private void Cursor_OnCollidedWithWall()
    {
        if (hasWon)
            return;
        statusText.text = "Game Lost";
        borderSpriteTween.Kill();
        currentLevel.borderSprite.DOColor(failBorderColor, 0.2f);
        fillSprite.SetActive(false);
        if (!gameLost)
        {
            gameLost = true;
            cursor.IsDragging = false;
            cursor.StopScratchSound();
            audioSource.PlayOneShot(loseSFX, loseSFXVolume);
            // The shake coroutine calls TweenLevelDown when it finishes, so the level falls only
            // after shaking.
            StartCoroutine(currentLevel.shakeScript.ShakeWithZ(0.5f, 0.05f, TweenLevelDown));
            fillSprite.SetActive(false);
            OnMiniGameLost?.Invoke();
        }
    }
    #endregion
    /// <summary>
    /// Turns off scratch input and slides the level over 0.7 seconds to the fall point that matches
    /// its orientation.
    /// </summary>
    private void TweenLevelDown()
    {
        scratchCard.InputEnabled = false;
        if (isRightOriented)
        {
            currentLevel.transform.DOMove(rightFallPoint.position, 0.7f);
        }
        else
        {
            currentLevel.transform.DOMove(leftFallPoint.position, 0.7f);
        }
    }
    /// <summary>
    /// Win sequence: colliders become solid (SetCurrentLevel makes them triggers) and the complete
    /// fill replaces the dotted guide. The border then takes the win color, and the level grows 0.1
    /// larger and shrinks back over 0.5 seconds each. Only after that does it move to the move-up
    /// point.
    /// </summary>
    private void TweenLevelUp()
    {
        if (currentLevel != null)
        {
            scratchCard.InputEnabled = false;
            hasWon = true;
            Transform targetTransform;
            foreach (Collider2D col in currentLevel.levelColliders)
            {
                col.isTrigger = false;
            }
            Vector3 originalScale = currentLevel.transform.localScale;
            Sequence seq = DOTween.Sequence();
            fillSprite.SetActive(false);
            currentLevel.completeFill.SetActive(true);
            currentLevel.dotted.SetActive(false);


            audioSource.PlayOneShot(winSFX, winSFXVolume);
            targetTransform = isRightOriented ? rightMoveUpPoint : leftMoveUpPoint;

            seq.Append(currentLevel.borderSprite.DOColor(winBorderColor, borderColorLerpDuration));
            seq.Append(currentLevel.transform.DOScale(originalScale + Vector3.one * 0.1f, 0.5f));
            seq.Append(currentLevel.transform.DOScale(originalScale, 0.5f));
            seq.Play();
            seq.OnComplete(() =>
            {
                currentLevel.transform.DOMove(targetTransform.position, 0.7f);
            });
        }
    }

    private void SetLevelToOriginalPosition()
    {
        if (isRightOriented)
        {
            currentLevel.transform.SetPositionAndRotation(rightOrientationParent.position, rightOrientationParent.rotation);
        }
        else
        {
            currentLevel.transform.SetPositionAndRotation(leftOrientationParent.position, leftOrientationParent.rotation);
        }
    }
    /// <summary>
    /// Deactivates every level and activates only the chosen one, so levelIndex must lie within
    /// levels. Colliders become triggers for play, and the cursor start point is taken from the
    /// level.
    /// </summary>
    public void SetCurrentLevel(int levelIndex)
    {
        foreach (JengaDragMiniGameLevel level in levels)
        {
            level.gameObject.SetActive(false);
        }

        currentLevel = levels[levelIndex];
        levelCollectibles = new List<GameObject>(currentLevel.collectibles);

        foreach (Collider2D col in currentLevel.levelColliders)
        {
            col.isTrigger = true;
        }

        currentLevel.completeFill.SetActive(false);
        scratchCard.enabled = true;
        currentLevel.gameObject.SetActive(true);
        cursorStartPoint = currentLevel.cursorStartPoint;
    }

    /// <summary>
    /// Prepares the current level for a new attempt: reactivates every collectible and puts the
    /// cursor at the start point. It returns the first collectible to its recorded scale, clears
    /// the first-collectible flags, and resets the counter and border color. It also shows the
    /// dotted guide and refills the scratch card, with input off until the next drag.
    /// </summary>
    private void ResetMiniGame()
    {
        if (currentLevel != null)
        {
            levelCollectibles = new List<GameObject>(currentLevel.collectibles);
            statusText.text = "Make a Loop";
            foreach (GameObject obj in levelCollectibles)
            {
                obj.SetActive(true);
                cursor.transform.position = cursorStartPoint.position;
            }


            if (firstCollectibleCollected)
            {
                firstCollectible.transform.localScale = firstCollectibleOriginalScale;
            }
            firstCollectibleCollected = false;
            firstCollectibleReactivated = false;
            firstCollectible = null;

            collectiblesRemaining = levelCollectibles.Count;
            currentLevel.dotted.SetActive(true);
            currentLevel.borderSprite.color = normalBorderColor;

            scratchCard.InputEnabled = false;
            scratchCard.enabled = true;
            scratchCard.FillScratchCard();
        }
        else
        {
            Debug.Log("Level Not yet Assigned");
        }

        // The win and loss flags are cleared even when no level is set.
        hasWon = false;
        gameLost = false;
    }
}
