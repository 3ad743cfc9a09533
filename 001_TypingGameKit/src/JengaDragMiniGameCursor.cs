using UnityEngine;

public class JengaDragMiniGameCursor : MonoBehaviour
{
}
