/*
 * Holds inspector references for one fishing-line rig: the Obi rope, its solver and particle
 * attachment, the lure and floater bodies, and GameObjects for each bait, lure and fish model. It
 * has no behaviour of its own; other components read these fields.
 */
using UnityEngine;

public class RopePrefab : MonoBehaviour
{
    public Obi.ObiParticleAttachment particleAttachment;
    public Transform[] children;
    public Transform lureTransform;
    public Rigidbody lureRb;
    public Floater floater;
    public Transform floaterTransform;
    public Rigidbody floaterRb;
    public Obi.ObiRope rope;
    public Obi.ObiSolver solver;

    public GameObject stream;
    public GameObject hook;
    public GameObject lure;
    public GameObject maggots;
    public GameObject corn;
    public GameObject cheese;
    public GameObject prawn;

    /// <summary>
    /// Fish models are split into a lure set and a hook set, one field per species.
    /// </summary>
    public GameObject fishLureNorthernPike;
    public GameObject fishLureLargeMouthBass;
    public GameObject fishLureSmallMouthBass;
    public GameObject fishLureYellowPerch;
    public GameObject fishLureWalleye;

    public GameObject fishHookGoldfish;
    public GameObject fishHookCommonDace;
    public GameObject fishHookCommonCarp;
    public GameObject fishHookChub;
    public GameObject fishHookBrookTrout;
    public GameObject fishHookBluegill;
    public GameObject fishHookNorthernPike;
    public GameObject fishHookLargemouthBass;
    public GameObject fishHookSmallmouthBass;
    public GameObject fishHookYellowPerch;
    public GameObject fishHookWalleye;
}
