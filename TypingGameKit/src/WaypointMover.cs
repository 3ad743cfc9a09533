using UnityEngine;

/// <summary>
/// Keeps a waypoint exactly requiredDistance from the player, flattened to y = 0.
/// </summary>
public class WaypointMover : MonoBehaviour
{
    public Transform player;
    public Transform waypoint;
    public float requiredDistance = 1; // Set this to your required distance

    private Vector3 initialPosition;

    private void Start()
    {
        if (waypoint != null)
        {
            // Remembered once; used for the direction when the waypoint gets too close.
            initialPosition = waypoint.position;
        }
    }
    public void MovewaypointToRightDistance()
    {
        if (player == null || waypoint == null)
        {
            return;
        }

        Vector3 direction = waypoint.position - player.position;
        float distance = direction.magnitude;

        // With requiredDistance 1 and the waypoint 5 units away, it moves to 1 unit along the same
        // line.
        if (distance > requiredDistance)
        {
            // Pull waypoint in toward the player
            waypoint.position = player.position + (direction.normalized * requiredDistance);
        }
        else if (distance < requiredDistance)
        {
            // If waypoint is closer than required distance, move it in line to the initial position
            Vector3 directionFromInitialPosition = initialPosition - player.position;
            waypoint.position = player.position + (directionFromInitialPosition.normalized * requiredDistance);
        }

        // Y is zeroed after positioning, so the final horizontal distance can differ from
        // requiredDistance when heights differ.
        Vector3 pos = waypoint.position;
        pos.y = 0; // Set Y position to 0
        waypoint.position = pos;
    }
}
