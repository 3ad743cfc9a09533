/*
 * Empty component whose Start and Update callbacks run but do nothing.
 */
using UnityEngine;

public class Cashier : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
