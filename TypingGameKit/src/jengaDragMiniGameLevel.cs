/*
 * Holds one level's scene references, which the drag mini-game controller activates, positions,
 * tweens, shakes and collects from.
 */
using System.Collections.Generic;
using UnityEngine;

public class JengaDragMiniGameLevel : MonoBehaviour
{
    public CameraShake shakeScript;
    public SpriteRenderer borderSprite;
    public Collider2D[] levelColliders;
    public List<GameObject> collectibles;
    public Transform cursorStartPoint;
    public GameObject dotted;
    public GameObject completeFill;
}
