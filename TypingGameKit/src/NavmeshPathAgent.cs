/*
 * Walks a spawned pedestrian along a WaypointsPath in list order and destroys it after the last
 * waypoint. Update moves on to the next waypoint once the pedestrian is within
 * minTransitionDistance of the current one. Each switch may start PlayRandomAnimation, which halts
 * the agent at an activity point for one clip, then eases its speed back up. waypointsPath must be
 * assigned before Start, which reads the waypoint count only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NavmeshPathAgent : MonoBehaviour
{
    public WaypointsPath waypointsPath;
    [SerializeField]
    private Animator pedAnimator;
    [SerializeField]
    private NavMeshAgent agent;
    [SerializeField]
    private float defaultWalkSpeed = 2.0f;
    [SerializeField]
    private float minTransitionDistance = 0.4f;
    [Tooltip("1 in x the chance of a random activity. X = activityRareness")]
    [SerializeField]
    private int activityRareness = 6;
    
    /// <summary>
    /// Starts at 0, so the first destination is the path's first waypoint.
    /// </summary>
    private int currentWaypointIndex;

    private Transform currentWaypoint;

    private int waypointsCount;

    private int activityIndexParam;

    private int isWaitingParam;
    
    /// <summary>
    /// Stops PlayRandomAnimation from running twice at once.
    /// </summary>
    private bool playingActivity;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = defaultWalkSpeed;
        if (agent == null)
            agent = GetComponent<NavMeshAgent>();
        if (pedAnimator == null)
            pedAnimator = GetComponent<Animator>();
        // The hashes are computed once so the Animator calls below avoid string lookups.
        activityIndexParam = Animator.StringToHash("activityIndex");
        isWaitingParam = Animator.StringToHash("isWaiting");
        // Counted only once, so waypoints added to the path later are not walked.
        waypointsCount = waypointsPath.Waypoints.Count;
        SetFirstWaypoint();
    }

    private void Update()
    {
        //Detect if NavMeshAgent has reached destination
        if (Vector3.Distance(currentWaypoint.position, transform.position) <= minTransitionDistance)
            SetNextWaypoint();
    }

    void SetFirstWaypoint()
    {
        currentWaypoint = waypointsPath.Waypoints[currentWaypointIndex];
        agent.SetDestination(currentWaypoint.position);
        CheckForActivityPoint();
    }
    
    void SetNextWaypoint()
    {
        // Past the last index the ped is destroyed instead of getting a new destination.
        currentWaypointIndex++;
        if(currentWaypointIndex >= waypointsCount)
            OnReachingEnd();
        else
        {
            currentWaypoint = waypointsPath.Waypoints[currentWaypointIndex];
            agent.SetDestination(currentWaypoint.position);
            CheckForActivityPoint();
        }
    }

    //check if this point has an activity associated
    void CheckForActivityPoint()
    {
        // currentWaypointIndex already points at the next destination, so subtracting one gives
        // the waypoint just reached. Example: arriving at waypoint 2 sets the index to 3, so
        // waypoint 2 is checked. At the start the check uses -1.
        int waypointIndex = currentWaypointIndex - 1;
        if (waypointIndex == waypointsCount)
            return;
        
        if (waypointsPath.ActivityPoints.Contains(waypointIndex))
        {
            // Draws 0 to activityRareness-1 and fires only on 3. With the default of 6, that is 1
            // chance in 6.
            int randomNumber = Random.Range(0, activityRareness);
            if(randomNumber == 3)
                StartCoroutine(PlayRandomAnimation(waypointsPath.ActivityWaitTime));
        }
    }

    IEnumerator PlayRandomAnimation(float waitTime)
    {
        if (playingActivity) 
            yield break;
        playingActivity = true;
        agent.isStopped = true;
        int randomActivityIndex = Random.Range(0, 3);
        pedAnimator.SetInteger(activityIndexParam, randomActivityIndex);
        pedAnimator.SetBool(isWaitingParam, true);
        // Waits briefly so layer 0 has moved into the activity clip before its length is read.
        yield return new WaitForSeconds(0.2f);
        AnimatorClipInfo[] currentClipInfo = this.pedAnimator.GetCurrentAnimatorClipInfo(0);
        float clipLength = currentClipInfo[0].clip.length;
        yield return new WaitForSeconds(clipLength);
        pedAnimator.SetBool(isWaitingParam, false);
        agent.isStopped = false;
        float elapsedTime = 0;
        while (elapsedTime < waitTime)
        {
            // Speed ramps from 1 to defaultWalkSpeed over the first 2 seconds, then holds there
            // because Lerp clamps t. For example, with a default speed of 2 the speed is 1.5 at 1
            // s. The loop lasts waitTime seconds.
            agent.speed = Mathf.Lerp(1.0f, defaultWalkSpeed, elapsedTime/2.0f);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        agent.speed = defaultWalkSpeed;
        playingActivity = false;
    }

    void OnReachingEnd()
    {
        Destroy(gameObject);
    }
}
