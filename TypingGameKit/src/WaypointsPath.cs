/*
 * Holds an ordered list of waypoint transforms, the indices of the points where pedestrians may
 * pause for an activity, and the pause length. It also draws the path as gizmos in the editor.
 * Awake can rebuild the list from the child transforms, and walkers read it through the Waypoints,
 * ActivityPoints and ActivityWaitTime properties.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaypointsPath : MonoBehaviour
{
    [Tooltip("If this is on, all children will automatically fill the wapoints list")]
    [SerializeField]
    bool autoPopulateByChildren = true;
    
    [SerializeField]
    private List<Transform> waypoints = new List<Transform>();
    
    /// <summary>
    /// These indices refer to positions in waypoints, so reordering or adding children shifts which
    /// points they mark.
    /// </summary>
    [Tooltip("Place Index of points that can play a random activity")]
    [SerializeField]
    private List<int> activityPoints = new List<int>();
    [SerializeField]
    private float activityWaitTime = 5.0f;
    [SerializeField]
    bool onlyVisualizeWhenSelected;
    [Header("Visualize Path")]
    [SerializeField]
    private Color gizmoPointColor = Color.green;
    [SerializeField]
    private Color gizmoLineColor = Color.blue;
    [SerializeField]
    private Color gizmoActivityPointColor = Color.magenta;

    [SerializeField]
    private float gizmoSize = 0.25f;

    public List<Transform> Waypoints
    {
        get => waypoints;
    }
    public List<int> ActivityPoints
    {
        get => activityPoints;
    }

    public float ActivityWaitTime
    {
        get => activityWaitTime;
    }

    void Awake()
    {
        if (autoPopulateByChildren)
        {
            // Replaces any inspector list with the children in hierarchy order. Awake does not run
            // in edit mode, so the gizmos there show the serialized list.
            waypoints.Clear();
            foreach (Transform child in transform)
            {
                waypoints.Add(child);
            }
        }
        
    }

    void OnDrawGizmos()
    {
        // Exactly one of the two gizmo callbacks draws, depending on onlyVisualizeWhenSelected.
        if(onlyVisualizeWhenSelected)
            return;

        DrawGizmosPath();
    }

    void OnDrawGizmosSelected()
    {
        if(!onlyVisualizeWhenSelected)
            return;
        
        DrawGizmosPath();
    }

    void DrawGizmosPath()
    {
        if(waypoints.Count == 0)
            return;
        
        for (int i = 0; i < waypoints.Count; i++)
        {
            if (activityPoints.Contains(i))
            {
                Gizmos.color = gizmoActivityPointColor;
            }
            else
            {
                Gizmos.color = gizmoPointColor;
            }
            Gizmos.DrawSphere(waypoints[i].position, gizmoSize);
            Vector3 lookAtPointLocalPosition =
                waypoints[i].position + waypoints[i].forward * 0.5f;
            Quaternion pointRotation = Quaternion.LookRotation(waypoints[i].forward);
            // Places the cube half a unit ahead of the point, turned along its forward axis, as a
            // marker of which way the point faces.
            Gizmos.matrix = Matrix4x4.TRS(
                lookAtPointLocalPosition, pointRotation, Vector3.one);
            Gizmos.DrawCube(Vector3.zero, new Vector3(0.12f, 0.11f, 0.52f));
            // Reset so that later gizmo calls are not drawn in this local space.
            Gizmos.matrix = Matrix4x4.identity;
        }
        
        Gizmos.color = gizmoLineColor;
        // Count-1 segments join consecutive points; the last point is not linked back to the
        // first.
        for (int i = 0; i < waypoints.Count-1; i++)
        {
            Gizmos.DrawLine(waypoints[i].position, waypoints[i+1].position);
        }
        
    }
}
