/*
 * Runs the cabin host's chase, haunt and jumpscare sequence, and also defines a music holder that
 * persists across scenes. Update polls the public flags hostIsChasing, hostIsHaunting and
 * waitForFarScare every frame. A chase moves the host toward the player and turns into a far haunt
 * when the host gets within 2.5 units in the same area. A haunt either closes in until 1.4 units
 * or, after a close trigger, starts the jumpscare at once. The jumpscare coroutines freeze the
 * player, switch on the camera filters, play the scare audio and load the main menu about 8.4
 * seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DeathManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no duplicate check, so the last DeathManager to wake is the one held
    /// here.
    /// </summary>
    public static DeathManager instance;
    
    // cabin host
    //------------------
    public CabinGameManager cabinGameManager;
    public HostEndGame hostEndGame;
    //------------------

    public bool hostIsChasing; // Chase happens
    public bool hostIsHaunting; // If host isnt chasing, he can Haunt
    public bool waitForFarScare; // If host need to wait for far scare to happen
    public bool playerCaught; // If player got caught or not
    /// <summary>
    /// Set when a jumpscare coroutine starts; from then on, camera shake is no longer switched on.
    /// </summary>
    public bool isDead;

    public GameObject jumpscareLight;
    public CameraFilterPack_3D_Anomaly anomaly;
    public CameraFilterPack_Blur_Focus blurFocus;
    public CameraFilterPack_Distortion_Dream distortionDream;
    public CameraFilterPack_Real_VHS realVHS;
    public CameraFilterPack_Film_Grain filmGrain;
    public CameraFilterPack_AAA_Blood_Plus bloodPlus;
    public JumpscareCameraShake cameraShake;

    /// <summary>
    /// Set by HuntTriggeredClose; while it is true, Update's haunt block skips the approach and
    /// starts the jumpscare on its next frame.
    /// </summary>
    private bool closeHunt;
    private bool isChase2;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        // here, if host is chasing, he should always follow cabin's player position
        if (hostIsChasing && !cabinGameManager.playerInAttic)
        {
            hostEndGame.FollowPlayerChase();

            // Straight-line distance between host and player, with no path taken into account.
            float distance = Vector3.Distance(
                hostEndGame.transform.position,
                cabinGameManager.playerController.firstPersonController.transform.position
            );

            // if the host is close by and in the same area as the player, he will catch you
            if (distance < 2.5f && CabinPosition.instance.playerArea == CabinPosition.instance.hostArea)
            {
                // Clearing the chase flag first keeps this block from firing again on later
                // frames; HuntTriggeredFar(1f) then holds the host still for one second.
                hostIsChasing = false;

                HuntTriggeredFar(1f);

                playerCaught = true;
            }
        }

        // here, if host is haunting, he should always follow cabin's player position
        if (hostIsHaunting && !waitForFarScare)
        {
            // Normal haunt: the host walks toward the player until within 1.4 units.
            if (!closeHunt)
            {
                hostEndGame.FollowPlayer();

                // Jumpscare
                if (
                    Vector3.Distance(
                        hostEndGame.transform.position,
                        cabinGameManager.playerController.firstPersonController.transform.position
                    ) < 1.4f
                )
                {
                    // Clearing hostIsHaunting here keeps Update from starting a second jumpscare
                    // coroutine on the next frame, and the NavMeshAgent is disabled before the
                    // scare.
                    hostIsHaunting = false;
                    hostEndGame.navMeshAgent.enabled = false;
                    
                    // closeHunt is false in this branch, so kill1 is passed as true.
                    StartCoroutine(PerformJumpscareAtRun(!closeHunt));
                    
                    StartCoroutine(
                        FadeAudioSource.StartFade(
                            GenericAudioReferences.instance.hauntingClose,
                            2,
                            0.01f,
                            0,
                            null
                        )
                    );
                }
            }
            else
            {
                // Close hunt: there is no approach, and since closeHunt is true the jumpscare gets
                // kill1 = false.
                hostIsHaunting = false;
                hostEndGame.navMeshAgent.enabled = false;
                
                StartCoroutine(PerformJumpscareAtRun(!closeHunt));
                    
                StartCoroutine(
                    FadeAudioSource.StartFade(
                        GenericAudioReferences.instance.hauntingClose,
                        2,
                        0.01f,
                        0,
                        null
                    )
                );
            }
        }
    }


    /// <summary>
    /// Picks the hunt variant by distance: below 3 units the close hunt runs, so 2.9 goes close and
    /// 3.0 goes far.
    /// </summary>
    public void JumpscareInitialize()
    {
        hostIsHaunting = true;
        float distance = Vector3.Distance(cabinGameManager.playerController.firstPersonController.transform.position,
            hostEndGame.transform.position);
        
        if (distance < 3f)
        {
            HuntTriggeredClose();
            return;
        }
        
        HuntTriggeredFar();
    }


    /// <summary>
    /// Stops this manager's and the host's coroutines first, so a pending far-scare wait or chase
    /// intro can't set flags again afterward. It then sets up the state that Update turns straight
    /// into a jumpscare.
    /// </summary>
    public void HuntTriggeredClose()
    {
        StopAllCoroutines();
        hostEndGame.StopAllCoroutines();
        
        hostIsChasing = false;
        AudioMixerManager.SetAmbience(-80);

        hostIsHaunting = true;

        hostEndGame.LookAtPlayer();
        hostEndGame.StopWalking();

        GenericAudioReferences.instance.hauntingClose.loop = false;
        GenericAudioReferences.instance.hauntingClose.Play();
        GenericAudioReferences.instance.heartBeatDavidBasement.Stop();
        GenericAudioReferences.instance.davidBreathing.Stop();

        // Cleared so that Update's haunt block is not held back by an earlier far-scare wait.
        waitForFarScare = false;

        // set camera shake
        StartCoroutine(EnableCameraShake());

        // Must be true for Update to take the immediate-jumpscare branch.
        closeHunt = true;
        
        hostEndGame.state = HostEndGame.State.Haunting;
    }

    /// <summary>
    /// Freezes the host in place, stops the chase and scene audio, and sets waitForFarScare so
    /// Update's haunt block stays idle. WaitForFarScare clears that flag after waitTime seconds.
    /// </summary>
    public void HuntTriggeredFar(float waitTime = 1f)
    {
        CabinDoor.hostSetsNonInteractive = true;
        
        // host huh 
        hostEndGame.PlayHuh();

        hostEndGame.state = HostEndGame.State.Haunting;

        // Only the host's coroutines are stopped; this manager's coroutines keep running.
        hostEndGame.StopAllCoroutines();

        hostIsHaunting = true;
        hostIsChasing = false;

        AudioMixerManager.SetAmbience(-80);

        // play haunt ambience
        GenericAudioReferences.instance.chase.Stop();
        GenericAudioReferences.instance.chase2.Stop();
        GenericAudioReferences.instance.hostEndConvoScary.Stop();
        GenericAudioReferences.instance.rickText3Recieved.Stop();
        GenericAudioReferences.instance.heartBeatDavidBasement.Stop();
        GenericAudioReferences.instance.movingSofa.Stop();
        GenericAudioReferences.instance.fallingTable.Stop();
        GenericAudioReferences.instance.davidBreathing.Stop();
        DontDestroyCreditsMusic.Instance.audioSource.Stop();

        AudioMixerManager.SetGameVolume(0);
        hostEndGame.animator.SetInteger("State", 1);

        waitForFarScare = true;

        hostEndGame.navMeshAgent.enabled = false;

        StartCoroutine(WaitForFarScare(waitTime));
    }


    /// <summary>
    /// For waitTime seconds (default 1) it turns the host to face the player every frame. Then it
    /// starts the looping far-haunt sound, clears waitForFarScare and starts following; from the
    /// next frame Update takes over the approach.
    /// </summary>
    IEnumerator WaitForFarScare(float waitTime = 1f)
    {
        hostEndGame.LookAtPlayer();
        
        float timer = 0f;

        while (timer < waitTime)
        {
            timer += Time.deltaTime;
            hostEndGame.FacePlayer();
            yield return null;
        }

        GenericAudioReferences.instance.hauntingFar.loop = true;
        GenericAudioReferences.instance.hauntingFar.Play();

        waitForFarScare = false;

        // set camera shake
        if (!isDead)
        {
            StartCoroutine(EnableCameraShake());
        }

        hostIsHaunting = true;
        hostIsChasing = false;

        hostEndGame.timer = 1f;

        hostEndGame.FollowPlayer();
    }


    /// <summary>
    /// Waits 0.2 s and checks isDead again, so a jumpscare that begins during that delay leaves the
    /// shake off.
    /// </summary>
    IEnumerator EnableCameraShake()
    {
        yield return new WaitForSeconds(0.2f);

        if (!isDead)
        {
            cameraShake.enabled = true;
        }
    }


    /// <summary>
    /// Stops the host, ends the call and closes the phone, and opens the under-stairs door if the
    /// player is hiding there. It then turns on every camera filter and disables the first-person
    /// controller. The scare sounds play at about 0.1, 0.2 and 0.4 s, and the main menu loads 8 s
    /// later. kill1 is only forwarded to JumpScarePose.
    /// </summary>
    public IEnumerator PerformJumpscareAtRun(bool kill1 = true)
    {
        // Stored in PlayerPrefs, so the flag outlives the scene change.
        PlayerPrefs.SetInt("DiedOnce", 1);
        
        StopHost();

        cabinGameManager.EndCall();

        if (cabinGameManager.uiManager.phoneUI.isPaused)
        {
            cabinGameManager.uiManager.phoneUI.ClosePhone();
        }
        
        cabinGameManager.uiManager.phoneUI.allowPhone = false;
        
        GenericAudioReferences.instance.davidBreathing.Stop();
        DontDestroyCreditsMusic.Instance.audioSource.Stop();

        if (UnderStairsDoorDark.instance.playerHidingInside)
        {
            UnderStairsDoorDark.instance.OpenDoor(true);
        }
        
        // Shake is turned off here; isDead, set a few lines below, then stops EnableCameraShake
        // from turning it back on.
        cameraShake.enabled = false;

        jumpscareLight.SetActive(true);
        hostEndGame.animator.applyRootMotion = true;
        AudioMixerManager.SetAmbience(-80);

        // manipulate stuff
        isDead = true;

        anomaly.enabled = true;
        blurFocus.enabled = true;
        distortionDream.enabled = true;
        realVHS.enabled = true;
        filmGrain.enabled = true;
        bloodPlus.enabled = true;

        // also manipulate player
        cabinGameManager.playerController.firstPersonController.enabled = false;

        hostEndGame.JumpScarePose(kill1);
        yield return new WaitForSeconds(0.1f);

        GenericAudioReferences.instance.glitchBeforeQuit.Play();
        GenericAudioReferences.instance.horrorHeartBeat.Play();
        hostEndGame.JumpscareMove();
        
        yield return new WaitForSeconds(0.1f);
        
        GenericAudioReferences.instance.sydneyScream.Play();

        yield return new WaitForSeconds(0.2f);
        
        hostEndGame.hammerHitSydney.Play();

        // go to main menu
        yield return new WaitForSeconds(8f);
        
        GoToMainMenu();
    }


    /// <summary>
    /// Runs the same kill sequence as PerformJumpscareAtRun, with these differences: it plays the
    /// close-haunt sound itself, faces and stops the host instead of calling StopHost, leaves root
    /// motion and JumpScarePose alone, and uses the louder scream clip.
    /// </summary>
    public IEnumerator PerformJumpscareCloseFixed()
    {
        PlayerPrefs.SetInt("DiedOnce", 1);
        
        GenericAudioReferences.instance.hauntingClose.loop = false;
        GenericAudioReferences.instance.hauntingClose.Play();
        GenericAudioReferences.instance.davidBreathing.Stop();
        DontDestroyCreditsMusic.Instance.audioSource.Stop();

        hostEndGame.LookAtPlayer();
        hostEndGame.StopWalking();

        cabinGameManager.EndCall();
        if (cabinGameManager.uiManager.phoneUI.isPaused)
        {
            cabinGameManager.uiManager.phoneUI.ClosePhone();
        }
        cabinGameManager.uiManager.phoneUI.allowPhone = false;

        // if player hides inside underStairs, open it
        if (UnderStairsDoorDark.instance.playerHidingInside)
        {
            UnderStairsDoorDark.instance.OpenDoor(true);
        }
        
        cameraShake.enabled = false;

        jumpscareLight.SetActive(true);
        AudioMixerManager.SetAmbience(-80);

        // manipulate stuff
        isDead = true;

        anomaly.enabled = true;
        blurFocus.enabled = true;
        distortionDream.enabled = true;
        realVHS.enabled = true;
        filmGrain.enabled = true;
        bloodPlus.enabled = true;

        // also manipulate player
        cabinGameManager.playerController.firstPersonController.enabled = false;

        yield return new WaitForSeconds(0.1f);

        GenericAudioReferences.instance.glitchBeforeQuit.Play();
        GenericAudioReferences.instance.horrorHeartBeat.Play();
        hostEndGame.JumpscareMove();
        
        yield return new WaitForSeconds(0.1f);
        
        GenericAudioReferences.instance.sydneyScreamLoud.Play();

        yield return new WaitForSeconds(0.2f);

        hostEndGame.hammerHitSydney.Play();
        
        // go to main menu
        yield return new WaitForSeconds(8f);
        
        GoToMainMenu();
    }

    /// <summary>
    /// Clears both movement flags so that Update stops moving the host.
    /// </summary>
    public void StopHost()
    {
        hostIsHaunting = false;
        hostIsChasing = false;
        
        hostEndGame.StopWalking();
    }
    
    public void GoToMainMenu()
    {
        StartCoroutine(LoadThroughLoadingScreen("MainMenu"));
    }
    /// <summary>
    /// Passes the target scene name through PlayerPrefs under NextScene, then loads the
    /// LoadingScreen scene asynchronously, checking each frame until it is done.
    /// </summary>
    private IEnumerator LoadThroughLoadingScreen(string sceneName)
    {
        PlayerPrefs.SetString("NextScene", sceneName);
        
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("LoadingScreen");

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }


    public void ChaseTriggered()
    {
        StartCoroutine(DoChaseTriggered());
    }

    /// <summary>
    /// The host turns toward the player for 1 s, the chase audio starts, and the host turns for
    /// another 0.5 s. hostIsChasing is set only after these 1.5 s, so Update's follow and catch
    /// checks begin then.
    /// </summary>
    IEnumerator DoChaseTriggered()
    {
        GenericAudioReferences.instance.heartBeatDavidBasement.Stop();
        GenericAudioReferences.instance.davidBreathing.Stop();
        
        hostEndGame.state = HostEndGame.State.Chasing;

        // host huh and play audio
        hostEndGame.animator.SetInteger("State", 1);
        hostEndGame.PlayHuh();
        
        var timer = 0f;

        while (timer < 1)
        {
            timer += Time.deltaTime;
            yield return null;
            hostEndGame.FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
        }

        // chase audio
        GenericAudioReferences.instance.chase.Play();

        timer = 0f;

        while (timer < 0.5f)
        {
            timer += Time.deltaTime;
            yield return null;
            hostEndGame.FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
        }

        hostIsChasing = true;
        
        Debug.Log("Chase");

        hostEndGame.LookAtPlayer();

        hostEndGame.timer = 1f;

        // SET AMBIENCE
        AudioMixerManager.FadeAmbienceToPlayer(false, 1, cabinGameManager);
    }
    
    public void ChaseTriggeredShort()
    {
        StartCoroutine(DoChaseTriggeredShort());
    }


    /// <summary>
    /// Unlike DoChaseTriggered, it sets hostIsChasing before the 1 s turn, so following and
    /// catching start at once.
    /// </summary>
    IEnumerator DoChaseTriggeredShort()
    {
        GenericAudioReferences.instance.heartBeatDavidBasement.Stop();
        GenericAudioReferences.instance.davidBreathing.Stop();
        
        hostEndGame.state = HostEndGame.State.Chasing;

        // host huh and play audio
        hostEndGame.animator.SetInteger("State", 1);
        hostEndGame.PlayHuh();
        
        hostIsChasing = true;
        
        var timer = 0f;

        while (timer < 1)
        {
            timer += Time.deltaTime;
            yield return null;
            // If a catch, StopChase, StopHost or a hunt trigger clears the flag during the turn,
            // the coroutine ends here and skips the chase audio and ambience change.
            if (!hostIsChasing) yield break;
            hostEndGame.FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
        }

        // chase audio
        GenericAudioReferences.instance.chase.Play();

        Debug.Log("Chase");

        hostEndGame.LookAtPlayer();

        hostEndGame.timer = 1f;

        // SET AMBIENCE
        AudioMixerManager.FadeAmbienceToPlayer(false, 1, cabinGameManager);
    }


    public void ChaseTriggered2()
    {
        StartCoroutine(DoChaseTriggered2());
    }


    /// <summary>
    /// Variant for the second chase: chasing starts at once, the 1 s turn can end early in the same
    /// way, then chase2 audio plays; the ambience is left unchanged.
    /// </summary>
    IEnumerator DoChaseTriggered2()
    {
        GenericAudioReferences.instance.davidBreathing.Stop();
        hostEndGame.state = HostEndGame.State.Chasing2;

        // host huh and play audio
        hostEndGame.animator.SetInteger("State", 1);
        hostIsChasing = true;
        hostEndGame.PlayHuh();
        
        var timer = 0f;

        while (timer < 1)
        {
            timer += Time.deltaTime;
            yield return null;
            if (!hostIsChasing) yield break;
            hostEndGame.FaceTarget(cabinGameManager.playerController.firstPersonController.transform.position, 3f);
        }
        
        hostEndGame.timer = 1f;
        
        GenericAudioReferences.instance.chase2.Play();
        
        isChase2 = true;
    }


    /// <summary>
    /// Clears only the flag; the short and second chase intros end when they next check it.
    /// </summary>
    public void StopChase()
    {
        hostIsChasing = false;
    }
}

/// <summary>
/// Instance returns the cached object; failing that, it finds one in the scene; failing that, it
/// creates a new GameObject with this component. In that last case audioSource is not assigned.
/// </summary>
public class DontDestroyCreditsMusic : MonoBehaviour
{
    private static DontDestroyCreditsMusic instance;

    public AudioSource audioSource;

    public static DontDestroyCreditsMusic Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<DontDestroyCreditsMusic>();
                if (instance == null)
                {
                    GameObject singletonObject = new GameObject("DontDestroyRoadTripMusic");
                    instance = singletonObject.AddComponent<DontDestroyCreditsMusic>();
                }
                
            }
            
            return instance;
        }

    }

    /// <summary>
    /// The first instance to wake survives scene loads, and any later duplicate destroys its own
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void SceneManager_sceneLoaded(Scene scene, LoadSceneMode arg1)
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;

        if (scene.name == SceneNameKeys.CREDITS_SCENE)
        {
            StartCoroutine(StopMusic());
        }
    }

    public void FadeCreditsLoopMusic()
    {
        StartCoroutine(FadeAudioSource.StartFade(audioSource, 5, 0f, 0, null));
    }
    
    /// <summary>
    /// Waits 2 s, then starts the same fade that FadeCreditsLoopMusic uses.
    /// </summary>
    IEnumerator StopMusic()
    {
        yield return new WaitForSeconds(2);
        
        StartCoroutine(FadeAudioSource.StartFade(audioSource, 5, 0f, 0, null));
    }
}
