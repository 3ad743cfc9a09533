/*
 * Plays footstep sounds for a NavMeshAgent-driven object. Each physics step, its horizontal speed
 * advances a step cycle, and a clip plays whenever the cycle passes the next threshold. Trigger
 * contacts whose shared physics material matches a ground type swap in that ground's clip set.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

public class FootstepSystem : MonoBehaviour
{
    [HideInInspector] public string currentGround;
    [HideInInspector]
    public PhysicMaterial currentGroundMaterial;
    [HeaderAttribute("Ground Types")]
    [SerializeField] public List<FirstPersonController.GroundType> GroundTypes = new List<FirstPersonController.GroundType>(); 
    
    [SerializeField]
    private NavMeshAgent navAgent;

    private AudioClip[] m_FootstepSounds;

    [HeaderAttribute("Footstep Settings")]
    [Range(0f, 1f)]
    [SerializeField] private float volume;
    [SerializeField] private float stepInterval;
    
  
    private float m_StepCycle = 0f;
    private float m_NextStep;
    private AudioSource m_AudioSource; 
    /// <summary>
    /// PlayFootStepAudio uses this AudioSource, which must sit on the same GameObject.
    /// </summary>
    void Awake()
    {
        m_AudioSource = GetComponent<AudioSource>(); 
    }
    private void FixedUpdate()
    {
        ProgressStepCycle();
    }

    void ProgressStepCycle()
    {
        Vector3 speed = new Vector3(navAgent.velocity.x, 0f, navAgent.velocity.z);
        
        // Vertical velocity is dropped, so a pure fall or climb does not advance the cycle.
        if (speed.magnitude > 0)
        {
            // For example, at speed 2 with a 0.02 fixed step, this adds 0.03 per step. With
            // stepInterval 0.6, a step plays every 20 physics steps.
            m_StepCycle += (speed.magnitude) * Time.fixedDeltaTime * 0.75f;
        }

        if (!(m_StepCycle > m_NextStep))
        {
            return;
        }

        // The threshold advances even if PlayFootStepAudio then stays silent at speeds of 0.5 or
        // below.
        m_NextStep = m_StepCycle + stepInterval;

        PlayFootStepAudio();
    }

    private void PlayFootStepAudio()
    {
        Vector3 speed = new Vector3(navAgent.velocity.x, 0f, navAgent.velocity.z);
        if(m_FootstepSounds != null && m_FootstepSounds.Length > 0 && speed.magnitude > 0.5f){
            // pick & play a random footstep sound from the array,
            // excluding sound at index 0
            int n = m_FootstepSounds.Length > 1 ? Random.Range(1, m_FootstepSounds.Length) : 0;
            m_AudioSource.clip = m_FootstepSounds[n];
            m_AudioSource.PlayOneShot(m_AudioSource.clip,volume);
          
            m_FootstepSounds[n] = m_FootstepSounds[0];
            m_FootstepSounds[0] = m_AudioSource.clip;
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        foreach (FirstPersonController.GroundType ground in GroundTypes)
        {
            // If several ground types share this material, the last match wins.
            if(other.sharedMaterial == ground.phyMat)
            {
                currentGroundMaterial = other.sharedMaterial;
                SetGroundType(ground);
            }
        }
    }
    /// <summary>
    /// Sets the stepInterval distance directly; it only changes the threshold from the next step
    /// onward.
    /// </summary>
    public void SetStepIntervalSpeed(float speed)
    {
        stepInterval = speed;
    }
   
    void SetGroundType(FirstPersonController.GroundType ground)
    {
        if(currentGround != ground.name)
        {
            m_FootstepSounds = ground.footstepSounds;
            currentGround = ground.name;
        }
    }

    /// <summary>
    /// Throws if GroundTypes is empty.
    /// </summary>
    public void SetInsideCabinGroundType()
    {
        m_FootstepSounds = GroundTypes[0].footstepSounds;
        currentGround = GroundTypes[0].name;
    }
}
