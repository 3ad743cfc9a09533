/*
 * Spawns a random pedestrian prefab at the first waypoint of a randomly chosen path and hands that
 * path to the pedestrian's NavmeshPathAgent. Start can schedule one such spawn after a random
 * delay.
 */
using UnityEngine;

public class NavmeshPedsSpawner : MonoBehaviour
{
    [Tooltip("Enable to ensure spwawn few random seconds after start")]
    [SerializeField]
    bool oneSpawnFewSecondsAfterStart = true;

    [SerializeField]
    private GameObject[] pedsPrefab;

    [SerializeField]
    private WaypointsPath[] possiblePath;

    void Start()
    {
        if (oneSpawnFewSecondsAfterStart)
        {
            // The float Random.Range includes both ends, so the spawn comes 1 to 5 seconds after
            // Start.
            float spawnIn = Random.Range(1.0f, 5.0f);
            Invoke("SpawnPedOnRandomPath", spawnIn);
        }
    }

    public void SpawnPedOnRandomPath()
    {
        int pathIndex = Random.Range(0, possiblePath.Length);
        // Index 4 is redrawn up to twice, which lowers its chance. With five paths it drops from 1
        // in 5 to 1 in 125.
        if(pathIndex == 4)
        {
            pathIndex = Random.Range(0, possiblePath.Length);
            if (pathIndex == 4)
            {
                pathIndex = Random.Range(0, possiblePath.Length);
            }
        }
        WaypointsPath chosenPath = possiblePath[pathIndex];
        GameObject pedObject = Instantiate(pedsPrefab[Random.Range(0, pedsPrefab.Length)],
            chosenPath.Waypoints[0].position, chosenPath.Waypoints[0].rotation, transform);
        // Assigned right after Instantiate, before the agent's Start reads the path.
        pedObject.GetComponent<NavmeshPathAgent>().waypointsPath = chosenPath;
    }
}
