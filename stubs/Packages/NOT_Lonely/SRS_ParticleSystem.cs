// Stand-in for NOT_Lonely Weatherade (NOT_Lonely.Weatherade): the particle system component that follows a target.
namespace NOT_Lonely.Weatherade
{
    public class SRS_ParticleSystem : UnityEngine.MonoBehaviour { }
}
