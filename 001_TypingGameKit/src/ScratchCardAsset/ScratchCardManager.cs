using UnityEngine;

namespace ScratchCardAsset
{
    public class ScratchCardManager : MonoBehaviour
    {
    }
}
