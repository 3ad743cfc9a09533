/*
 * Runs a Jenga-style tabletop game between the player and an opponent turn named MikesTurn. Update
 * sends each frame to a small state machine that handles camera leaning, raycast block selection,
 * or the start of a drag minigame. A rows-by-columns occupancy grid tracks which pieces remain,
 * and IsTowerStable checks it row by row. An unstable result or a lost minigame leads to
 * HandleTowerFall, which hands the pieces to physics. Camera leans are DOTween tweens gated by the
 * isLerping flag, and turn results leave through the OnPlayersTurnEnded and OnMikesTurnEnded
 * events.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

    public class JengaController : MonoBehaviour
    {
        /// <summary>
        /// Stores the last value passed to SetInteractable.
        /// </summary>
        [SerializeField] private bool isInteractable;

        [Header("Camera and Lean Related")]

        private Camera currentCam;
        private SittingCam sittingCam;

        [SerializeField] private Transform originalCameraTarget;

        /// <summary>
        /// LeanLeft and LeanRight (the A/D keys) use the plain lean targets; the Select variants
        /// are used once a block face has been clicked.
        /// </summary>
        [SerializeField] private Transform leftLeanTarget;
        [SerializeField] private Transform leftSelectLeanTarget;
        /// <summary>
        /// The rest pose that ReturnToNonLeanPosition tweens the camera parent back to.
        /// </summary>
        [SerializeField] private Transform nonLeanTarget;
        [SerializeField] private Transform rightLeanTarget;
        [SerializeField] private Transform rightSelectLeanTarget;
        /// <summary>
        /// Lean tweens move and rotate this parent, while the sway only rolls the child
        /// sittingCamTransform locally, so the two motions are layered instead of overwriting each
        /// other.
        /// </summary>
        [SerializeField] private Transform sittingCamParentTransform;
        [SerializeField] private Transform sittingCamTransform;
        [SerializeField] private float moveTweenDuration = 0.1f;
        [SerializeField] private float rotationTweenDuration = 0.1f;
        /// <summary>
        /// LeanToPosition overwrites the sign on every sway, so only the magnitude set here
        /// matters.
        /// </summary>
        [SerializeField] private float swayValue = 15f;

        [Header("Piece Related")]
        [SerializeField] private List<JengaPiece> pieces;
        /// <summary>
        /// Enabled only when the tower falls, so the freed rigidbodies have a table surface to land
        /// on.
        /// </summary>
        [SerializeField] private BoxCollider diningTableCollider;


        [Header("Sound Related")]
        [SerializeField] private AudioSource hoverAudioSource;
        [SerializeField] private AudioSource dragAudioSource;
        [SerializeField] private float minPitchHoverSFX;
        [SerializeField] private float maxPitchHoverSFX;

        [SerializeField] private AudioClip hoverSFX;
        [SerializeField] private float hoverSFXVolume;

        [SerializeField] private AudioClip dragBlockSFX;
        [SerializeField] private float dragBlockSFXVolume;

        [SerializeField] private AudioClip jengaFallSFX;
        [SerializeField] private float jengaFallSFXVolume;
        /// <summary>
        /// HandleTowerFall writes this into dragAudioSource.pitch, and it stays set for later
        /// sounds on that source.
        /// </summary>
        [SerializeField] private float jengaFallSFXPitch;

        [Header("Outline Related")]
        [SerializeField] private Color frontOutlineColor;
        [SerializeField] private Color backOutlineColor;
        [SerializeField] private Color outlineFillColor;

        [SerializeField] private Color mikeSelectFrontOutlineColor;
        [SerializeField] private Color mikeSelectBackOutlineColor;
        [SerializeField] private Color mikeSelectOutlineFillColor;

        [SerializeField] private float pieceMoveOutAmount = 0.1f;

        [Header("Minigame Related")]
        [SerializeField] private JengaDragMiniGameController miniGameController;

        /// <summary>
        /// A cell holds 1 while its piece is present and 0 once it is removed; 18 rows by 3 columns
        /// gives 54 cells.
        /// </summary>
        private int[,] jengaPiecesArray;
        private const int rows = 18;
        private const int columns = 3;

        [Header("Bad Coupled References Bad BAD")]
        [SerializeField] private CabinUIManager uiManager;
        [SerializeField] private CabinPlayerController playerController;

        /// <summary>
        /// Column counter for the testing path in MikeSelectRandomPiece; HandleTowerReset sets it
        /// back to 0.
        /// </summary>
        private int testingMikeColumnIndex = 0;
        
        public event System.Action OnMikesTurnStarted;
        public event System.Action<bool> OnMikesTurnEnded;
        public event System.Action<bool> OnPlayersTurnEnded;
        public event System.Action OnPieceSelected;
        /// <summary>
        /// True means the camera is treated as leaned. LeanToPosition only starts when it is false,
        /// and ReturnToNonLeanPosition only runs when it is true, so callers set it to true to
        /// force a return tween.
        /// </summary>
        private bool isLerping = false;
        private State currentState;

        /// <summary>
        /// Set on a click in SelectBlock; it blocks A/D leaning until ChangeState(SelectBlock)
        /// clears it.
        /// </summary>
        private bool hasSelectedBlock;

        /// <summary>
        /// Set by the two Select lean methods and handed to the minigame's Initialize.
        /// </summary>
        private bool isMiniGameDirectionRight;
        private JengaPiece selectedPiece;

        public enum State
        {
            NotInGame,
            SelectBlock,    //Player's turn to select block
            DragBlock,       //Player's turn to drag block
            MikesTurn,  //Mike's Drag Turn
        }
        private void OnValidate()
        {
        }

        /// <summary>
        /// The grid is rebuilt first so that selection checks see every piece as present. isLerping
        /// is forced true so the return tween really runs; the later ChangeState(SelectBlock) then
        /// finds it false and skips its own return.
        /// </summary>
        private void OnEnable()
        {
            InitializeJengaPieces();

            isLerping = true;
            ReturnToNonLeanPosition(() =>
            {
                playerController.SetSittingCameraFOV(CameraFOVPreset.PlayingBoardGame);
            });

            uiManager.controlsText.gameObject.SetActive(true);
            uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "JengaSelect"));
            ChangeState(State.SelectBlock);
        }
        private void InitializeJengaPieces()
        {
            // A new array starts all zero, so cells beyond pieces.Count stay empty. pieces must
            // hold at most 54 entries, or the row index runs past 17.
            jengaPiecesArray = new int[rows, columns];

            for (int i = 0; i < pieces.Count; i++)
            {
                JengaPiece piece = pieces[i];
                piece.gameObject.SetActive(true);
                // Pieces fill the grid row by row in list order; for example, index 7 maps to row
                // 7/3 = 2 and column 7%3 = 1.
                int row = i / columns;
                int column = i % columns;

                // Recorded before anything moves, so that HandleTowerReset can put the piece back
                // later.
                piece.RecordOriginalPosition();
                piece.Initialize(this, hoverAudioSource, dragAudioSource, hoverSFX,
                    minPitchHoverSFX, maxPitchHoverSFX, hoverSFXVolume, dragBlockSFX, dragBlockSFXVolume, pieceMoveOutAmount,
                    frontOutlineColor, backOutlineColor, outlineFillColor,
                    mikeSelectFrontOutlineColor, mikeSelectBackOutlineColor, mikeSelectOutlineFillColor, row, column);
                jengaPiecesArray[row, column] = 1; // Set each piece as present
            }
        }
        private void Awake()
        {
            currentCam = sittingCamTransform.GetComponent<Camera>();
            sittingCam = sittingCamTransform.GetComponent<SittingCam>();

            // Subscribed in Awake, so the handlers are in place before OnEnable and any minigame
            // run.
            miniGameController.OnMiniGameWon += MiniGameController_OnMiniGameWon;
            miniGameController.OnMiniGameLost += MiniGameController_OnMiniGameLost;
        }


        private void Start()
        {
            miniGameController.gameObject.SetActive(false);
            // Replaces the serialized reference with the singleton; the "as" cast gives null if
            // the instance is not a CabinPlayerController.
            playerController = PlayerController.GetInstance() as CabinPlayerController;
        }

        private void Update()
        {
            HandleGameStates();
        }

        private void MiniGameController_OnMiniGameWon()
        {
            // HandleTakeOutPiece branches on currentState, so it must run while the state is still
            // DragBlock or MikesTurn, before the switch to NotInGame.
            HandleTakeOutPiece();
            ChangeState(State.NotInGame);
        }

        private void MiniGameController_OnMiniGameLost()
        {
            // Losing the minigame always counts as a fall on the player's turn, whatever the grid
            // says.
            HandleTowerFall();
            OnPlayersTurnEnded?.Invoke(false);
            ChangeState(State.NotInGame);
        }

        private void HandleDebug()
        {
        }

        //Player States
        private void HandleGameStates()
        {
            switch (currentState)
            {
                case State.SelectBlock:
                    HandleSelectBlockState();
                    break;

                case State.DragBlock:
                    HandleDragBlockStateAndMinigame();
                    break;

                case State.MikesTurn:
                    // The player may still lean freely while the opponent takes its turn.
                    HandleLeaning(true);
                    break;

                case State.NotInGame:
                    break;
            }
        }

        private void HandleDragBlockStateAndMinigame()
        {
            // The minigame object's active flag works as a once-only guard: setup runs on the
            // first DragBlock frame and not again while the object stays active.
            if (!miniGameController.gameObject.activeInHierarchy)
            {
                miniGameController.Initialize(isMiniGameDirectionRight);

                playerController.SetSittingCameraFOV(CameraFOVPreset.DraggingOutJenga);

                uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "JengaDrag"));
                miniGameController.gameObject.SetActive(true);
            }
        }
        private void HandleSelectBlockState()
        {
            // Leaning is allowed only until a block has been clicked.
            HandleLeaning(!hasSelectedBlock);
            HandleBlockSelection();
        }

        private void HandleBlockSelection()
        {
            // Hovering over a piece updates its move-out direction from the face normal every
            // frame; only a left click commits the selection.
            Ray ray = currentCam.ScreenPointToRay(Input.mousePosition);
            Debug.DrawRay(ray.origin, ray.direction * 100, Color.green);

            if (Physics.Raycast(ray, out RaycastHit hit))
            {
                if (hit.transform.TryGetComponent(out JengaPiece pieceClicked))
                {
                    pieceClicked.SetMoveOutDirection(hit.normal.normalized);

                    if (Input.GetMouseButtonDown(0))
                    {
                        hasSelectedBlock = true;
                        Vector3 hitNormal = hit.normal;

                        // Tests whether x is the dominant axis of the hit normal, meaning a side
                        // face. For example, (0.9, 0.1, 0.2) goes to the right branch, and (-0.9,
                        // 0, 0) goes to the left branch.
                        if (Mathf.Abs(hitNormal.x) > Mathf.Abs(hitNormal.y) && Mathf.Abs(hitNormal.x) > Mathf.Abs(hitNormal.z))
                        {
                            if (hitNormal.x > 0)
                            {
                                LeanRightSelected();

                                // Stability is tested on a copy of the grid with this cell
                                // cleared; the real grid stays unchanged until the piece is
                                // actually removed.
                                if (IsTowerStable(pieceClicked.Row, pieceClicked.Column))
                                {
                                    pieceClicked.MoveJengaPieceOut();
                                }
                                else
                                {
                                    // An unsafe pick fails the turn at once, without entering the
                                    // drag minigame.
                                    HandleTowerFall();
                                    OnPlayersTurnEnded?.Invoke(false);
                                }
                            }
                            else if (hitNormal.x < 0)
                            {
                                LeanLeftSelected();

                                if (IsTowerStable(pieceClicked.Row, pieceClicked.Column))
                                {
                                    pieceClicked.MoveJengaPieceOut();
                                }
                                else
                                {
                                    HandleTowerFall();
                                    OnPlayersTurnEnded?.Invoke(false);
                                }
                            }
                        }
                        else if (!(hitNormal.z > 0))
                        {
                            LeanRightSelected();

                            if (IsTowerStable(pieceClicked.Row, pieceClicked.Column))
                            {
                                pieceClicked.MoveJengaPieceOut();
                            }
                            else
                            {
                                HandleTowerFall();
                                OnPlayersTurnEnded?.Invoke(false);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A key press starts a lean. Because of the isLerping gate, pressing the other key while
        /// already leaned does nothing. Releasing either key returns the camera to rest.
        /// </summary>
        private void HandleLeaning(bool canLean = true)
        {
            if (canLean)
            {
                if (Input.GetKeyDown(KeyCode.A))
                {
                    LeanLeft();
                }

                if (Input.GetKeyDown(KeyCode.D))
                {
                    LeanRight();
                }

                if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.D))
                {
                    ReturnToNonLeanPosition(() => playerController.SetSittingCameraFOV(CameraFOVPreset.PlayingBoardGame));
                }
            }
        }

        /// <summary>
        /// Sets the state, then runs its entry actions. isRightDirection is not read here.
        /// </summary>
        public void ChangeState(State gameState, bool isRightDirection = true)
        {
            currentState = gameState;

            switch (currentState)
            {
                case State.SelectBlock:
                    hasSelectedBlock = false;
                    isMiniGameDirectionRight = false;

                    
                    // isLerping is not forced here, so this tween only runs if the camera is
                    // currently leaned.
                    ReturnToNonLeanPosition(() =>
                    {
                        playerController.SetSittingCameraFOV(CameraFOVPreset.PlayingBoardGame);
                    });

                    uiManager.controlsText.gameObject.SetActive(true);
                    uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "JengaSelect"));
                    

                    
                    // Cancels any pending enable, so interaction switches on only once, 1.5 s
                    // after the latest entry into SelectBlock.
                    StopAllCoroutines();
                    StartCoroutine(EnableInteractionRoutine());
                    break;

                case State.DragBlock:
                    // DragBlock, MikesTurn and NotInGame all switch interaction off at once.
                    SetInteractable(false);
                    break;

                case State.MikesTurn:
                    SetInteractable(false);
                    OnMikesTurnStarted?.Invoke();
                    break;

                case State.NotInGame:
                    SetInteractable(false);
                    break;
            }
        }

        /// <summary>
        /// Ignored while already leaned. The parent tweens to the target, and an optional sway
        /// rolls the child camera out over half the rotation duration and back to zero over the
        /// other half.
        /// </summary>
        private void LeanToPosition(Vector3 targetPosition, Quaternion targetRotation, bool canSway = false, bool swayingLeft = false)
        {
            if (!isLerping)
            {
                sittingCamParentTransform.DOMove(targetPosition, moveTweenDuration);
                sittingCamParentTransform.DORotateQuaternion(targetRotation, rotationTweenDuration);

                isLerping = true;

                //Sway!
                if (canSway)
                {
                    // Left gives a positive z roll and right a negative one; with the default 15,
                    // that is +15 or -15 degrees.
                    swayValue = swayingLeft ? Mathf.Abs(swayValue) : -Mathf.Abs(swayValue);
                    sittingCamTransform.DOLocalRotate(new Vector3(0, 0, swayValue), rotationTweenDuration / 2).OnComplete(() =>
                    {
                        sittingCamTransform.DOLocalRotate(Vector3.zero, rotationTweenDuration / 2);
                    });
                }
            }
        }

        private void LeanRight()
        {
            LeanToPosition(rightLeanTarget.position, rightLeanTarget.rotation, true);
        }

        private void LeanLeft()
        {
            LeanToPosition(leftLeanTarget.position, leftLeanTarget.rotation, true, true);
        }

        private void LeanLeftSelected()
        {
            // Clearing the flag first lets the select lean override an A/D lean that is already in
            // place.
            isLerping = false;

            LeanToPosition(leftSelectLeanTarget.position, leftSelectLeanTarget.rotation);
            isMiniGameDirectionRight = false;
        }

        private void LeanRightSelected()
        {
            isLerping = false;

            LeanToPosition(rightSelectLeanTarget.position, rightSelectLeanTarget.rotation);
            isMiniGameDirectionRight = true;
        }

        /// <summary>
        /// Rotates the child roll back to zero and tweens the parent to nonLeanTarget. The callback
        /// fires when the parent's rotation tween completes.
        /// </summary>
        private void ReturnToNonLeanPosition(System.Action onComplete = null)
        {
            if (isLerping)
            {
                // Return to original position and rotation
                sittingCamTransform.DOLocalRotate(Vector3.zero, rotationTweenDuration);
                sittingCamParentTransform.DOMove(nonLeanTarget.position, moveTweenDuration);
                sittingCamParentTransform.DORotateQuaternion(nonLeanTarget.rotation, rotationTweenDuration)
                .OnComplete(() => onComplete.Invoke());

                isLerping = false;
            }
        }

        /// <summary>
        /// ChangeState raises OnMikesTurnStarted before the minigame object is hidden and before
        /// the camera returns.
        /// </summary>
        public void StartMikesTurn()
        {
            uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "JengaLean"));

            // Entering MikesTurn also switches piece interaction off.
            ChangeState(State.MikesTurn);
            miniGameController.gameObject.SetActive(false);

            uiManager.controlsText.enabled = true;
            uiManager.controlsText.gameObject.SetActive(true);
            // Forced true so the camera returns even if it was not leaned.
            isLerping = true;

            ReturnToNonLeanPosition(() =>
            {
                playerController.SetSittingCameraFOV(CameraFOVPreset.PlayingBoardGame);
            });
        }

        /// <summary>
        /// The camera return is started before ChangeState, so the one inside SelectBlock entry
        /// finds isLerping false and is skipped.
        /// </summary>
        public void StartPlayersTurn()
        {
            uiManager.controlsText.enabled = true;
            uiManager.controlsText.gameObject.SetActive(true);
            uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "JengaSelect"));

            isLerping = true;
            ReturnToNonLeanPosition(() =>
            {
                playerController.SetSittingCameraFOV(CameraFOVPreset.PlayingBoardGame);
            });

            ChangeState(State.SelectBlock);
        }

        /// <summary>
        /// Releases every piece to physics by making it non-kinematic and disabling its component,
        /// enables the table collider, resets the camera to the normal FOV, and plays the fall
        /// sound.
        /// </summary>
        public void HandleTowerFall()
        {
            diningTableCollider.enabled = true;

            foreach (var piece in pieces)
            {
                piece.HasMovedOut = false;
                piece.SetRigidbodyKinematic(false);
                piece.SetToOriginalMaterial();
                piece.SetInteractable(false);
                piece.enabled = false;
            }

            SetInteractable(false);

            isLerping = true;
            ReturnToNonLeanPosition(() =>
            {
                playerController.SetSittingCameraFOV(CameraFOVPreset.Normal);
            });

            uiManager.ClearControlsText();
            dragAudioSource.pitch = jengaFallSFXPitch;
            dragAudioSource.PlayOneShot(jengaFallSFX, jengaFallSFXVolume);
        }


        /// <summary>
        /// Sets currentState directly rather than through ChangeState, so no entry actions, events
        /// or delayed enable run. The occupancy grid is rebuilt only by InitializeJengaPieces in
        /// OnEnable.
        /// </summary>
        public void HandleTowerReset()
        {
            testingMikeColumnIndex = 0;
            miniGameController.gameObject.SetActive(false);
            hasSelectedBlock = false;
            currentState = State.NotInGame;
            foreach (var piece in pieces)
            {
                piece.ResetToOriginalPosition();
                piece.SetToOriginalMaterial();
            }

            SetInteractable(false);
        }

        /// <summary>
        /// Removes the selected piece for real, then reports the outcome to the side whose state is
        /// current.
        /// </summary>
        public void HandleTakeOutPiece()
        {
            bool isTowerStable = RemoveSelectedJengaPiece();



            if(isTowerStable)
            {
                isLerping = true;
                ReturnToNonLeanPosition(() =>
                {
                    playerController.SetSittingCameraFOV(CameraFOVPreset.PlayingBoardGame);
                });

                uiManager.ClearControlsText();
                switch (currentState)
                {
                    // On the player's turn, only the event is raised here; the minigame win
                    // handler then switches to NotInGame.
                    case State.DragBlock:
                        OnPlayersTurnEnded?.Invoke(true);
                        break;
                    case State.MikesTurn:
                        OnMikesTurnEnded?.Invoke(true);
                        ChangeState(State.NotInGame);
                        break;
                }
            }
            else
            {

                // Any state other than MikesTurn is reported as the player's failure. The event is
                // raised before the tower falls.
                if (currentState == State.MikesTurn)
                {
                    OnMikesTurnEnded?.Invoke(false);
                }
                else
                {
                    OnPlayersTurnEnded?.Invoke(false);
                }

                HandleTowerFall();
            }
        }

        /// <summary>
        /// Accepts a piece only if its grid cell still reads 1; a removed piece is logged and
        /// ignored.
        /// </summary>
        public void SetSelectedJengaPiece(JengaPiece piece)
        {
            if (jengaPiecesArray[piece.Row, piece.Column] == 1)
            {
                selectedPiece = piece;

                OnPieceSelected?.Invoke();
            }
            else
            {
                UnityEngine.Debug.Log("This piece has been removed but is still selected");
                return;
            }
        }

        //Tower Checker

        public bool IsTowerStable(int row, int column)
        {
            // Copies exactly three columns per row, then clears the candidate cell, so the real
            // grid stays untouched.
            int[,] gridAfterRemoval = new int[rows, columns];
            for (int r = 0; r < rows; r++)
            {
                gridAfterRemoval[r, 0] = jengaPiecesArray[r, 0];
                gridAfterRemoval[r, 1] = jengaPiecesArray[r, 1];
                gridAfterRemoval[r, 2] = jengaPiecesArray[r, 2];
            }

            gridAfterRemoval[row, column] = 0;

            return IsTowerStable(gridAfterRemoval);
        }

        /// <summary>
        /// Checks every row except the last index, which is the top one. A row is unstable only
        /// when its middle piece is gone and at least one side piece is also gone: [1,0,1] passes,
        /// [0,1,0] passes, and [0,0,1] fails.
        /// </summary>
        public bool IsTowerStable(int[,] piecesArray)
        {
            if(piecesArray == null)
            {
                UnityEngine.Debug.LogError("piecesArray is null");
                return false;
            }

            // This local shadows the constant, so a grid of any height is checked by its own size.
            int rows = piecesArray.GetLength(0);

            if (piecesArray.GetLength(1) < 3) // Ensure it has at least 3 columns
            {
                UnityEngine.Debug.LogError("piecesArray should have at least 3 columns");
                return false;
            }
            if (rows < 2) // Need at least one row of blocks and one row to support
            {
                UnityEngine.Debug.LogError("piecesArray should have at least 2 rows to check stability");
                return false;
            }

            int iterationCount = 0;
            int maxIterations = rows; // To prevent infinite loop

            // The loop makes rows-1 passes, so the counter never goes past rows.
            for (int i = 0; i < rows - 1; i++)
            {
                iterationCount++;
                if (iterationCount > maxIterations)
                {
                    UnityEngine.Debug.LogError("Exceeded maximum iterations. Possible infinite loop.");
                    return false;
                }

                int left = piecesArray[i, 0];
                int middle = piecesArray[i, 1];
                int right = piecesArray[i, 2];

                if (middle == 0)
                {
                    // If middle is missing, both left and right must be present
                    if (left == 0 || right == 0)
                    {
                        return false; // Tower is unstable
                    }
                }
            }

            return true; // Tower is stable
        }

        /// <summary>
        /// Clears the grid cell, hides the piece, drops the selection, and then checks the whole
        /// remaining grid.
        /// </summary>
        public bool RemoveSelectedJengaPiece()
        {
            if (selectedPiece == null)
            {
                UnityEngine.Debug.Log("Selected Piece is Null");
            }

            jengaPiecesArray[selectedPiece.Row, selectedPiece.Column] = 0;
            selectedPiece.gameObject.SetActive(false);
            selectedPiece = null;

            return IsTowerStable(jengaPiecesArray);
        }

        /// <summary>
        /// Does nothing unless the checklist singleton exists. The outcome is a selected piece
        /// shown with the opponent's selection material.
        /// </summary>
        public void MikeSelectRandomPiece()
        {
            if (CabinSceneChecklist.GetInstance() != null)
            {
                if (CabinSceneChecklist.GetInstance().MikeLosesJenga && ChecklistAccess.IsGlobalTestingEnabled())
                {
                    // The testing path walks row 0 one column per call: the first pick leaves
                    // [0,1,1] (stable), and the second leaves [0,0,1] (unstable).
                    int row = 0;
                    int column = testingMikeColumnIndex;
                    testingMikeColumnIndex += 1;

                    foreach (JengaPiece jengaPiece in pieces)
                    {
                        if (jengaPiece.Row == row && jengaPiece.Column == column)
                        {
                            SetSelectedJengaPiece(jengaPiece);
                            jengaPiece.SetToMikeSelectMaterial();
                            return;
                        }
                    }
                }
                else
                {
                    // Draws random cells until it finds one still marked 1, then looks up the
                    // matching piece in the list.
                    int row = UnityEngine.Random.Range(0, rows);
                    int column = UnityEngine.Random.Range(0, columns);
                    bool pieceSelected = false;

                    while (!pieceSelected)
                    {
                        if (jengaPiecesArray[row, column] == 1)
                        {
                            //Find based on row and column
                            foreach (JengaPiece jengaPiece in pieces)
                            {
                                if (jengaPiece.Row == row && jengaPiece.Column == column)
                                {
                                    SetSelectedJengaPiece(jengaPiece);
                                    jengaPiece.SetToMikeSelectMaterial();
                                    pieceSelected = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            row = UnityEngine.Random.Range(0, rows);
                            column = UnityEngine.Random.Range(0, columns);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hands the view back to the free sitting camera: normal FOV, interaction off, crosshair
        /// shown.
        /// </summary>
        private void SetSittingCameraActive()
        {
            sittingCam.enabled = true;
            playerController.SetSittingCameraFOV(CameraFOVPreset.Normal);
            SetInteractable(false);
            uiManager.SetCrossHairCanvasActive(true);
        }

        /// <summary>
        /// Turning interaction on shows the cursor and disables FovZoom; turning it off does not
        /// re-enable FovZoom. The layer switch to Ignore Raycast keeps this object out of raycasts
        /// while inactive.
        /// </summary>
        public void SetInteractable(bool value)
        {
            if (value)
            {
                CursorModeUtility.ShowCursor();
            }

            this.isInteractable = value;
            gameObject.layer = value ? LayerMask.NameToLayer("Default") : LayerMask.NameToLayer("Ignore Raycast");

            if (value)
            {
                sittingCamTransform.GetComponent<FovZoom>().enabled = false;
            }

            // Passes the same flag to each piece in the list.
            for (int i = 0; i < pieces.Count; i++)
            {
                pieces[i].SetInteractable(value);
            }
        }
        /// <summary>
        /// Started only from ChangeState(SelectBlock), and it runs after the 1.5 s delay so that
        /// the camera return can finish first.
        /// </summary>
        private IEnumerator EnableInteractionRoutine()
        {
            yield return new WaitForSeconds(1.5f);
            SetInteractable(true);
        }

    }
