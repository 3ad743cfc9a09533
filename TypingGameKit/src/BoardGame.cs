/*
 * Holds a single field naming this object's board game type.
 */
using DG.Tweening;
using UnityEngine;


public class BoardGame : MonoBehaviour
{
    public BoardGameType type;
}
