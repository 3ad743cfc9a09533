using UnityEngine;

public class AtticCat : MonoBehaviour
{
}
