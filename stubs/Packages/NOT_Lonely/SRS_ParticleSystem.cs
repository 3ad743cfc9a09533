// Stand-in for NOT_Lonely Weatherade (NOT_Lonely.Weatherade): the weather particle system keeps the target it follows.
namespace NOT_Lonely.Weatherade
{
    public class SRS_ParticleSystem : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Transform followTarget;
    }
}
