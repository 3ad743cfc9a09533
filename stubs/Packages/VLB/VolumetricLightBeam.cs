// Stand-in for Volumetric Light Beam (VLB): a beam component that keeps its values.
namespace VLB
{
    public class VolumetricLightBeam : UnityEngine.MonoBehaviour { }
}
