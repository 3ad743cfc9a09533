// Stand-in for Volumetric Light Beam (VLB): a beam component that is switched on and off; nothing is drawn.
namespace VLB
{
    public class VolumetricLightBeam : UnityEngine.MonoBehaviour { }
}
