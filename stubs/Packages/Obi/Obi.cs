// Stand-in for Obi Rope (Obi): ropes and solvers keep their particle positions.
namespace Obi
{
    public class ObiSolver : UnityEngine.MonoBehaviour { }
    public class ObiRope : UnityEngine.MonoBehaviour { }
    public class ObiParticleAttachment : UnityEngine.MonoBehaviour { }
}
