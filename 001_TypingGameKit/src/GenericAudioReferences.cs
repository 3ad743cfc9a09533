using UnityEngine;

public class GenericAudioReferences : MonoBehaviour
{
}
