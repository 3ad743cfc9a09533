// Stand-in for Obi Rope (Obi): no simulation runs; a solver keeps its particle positions (in its own
// space) and a rope keeps its elements, the pairs of particles they join.
using System.Collections.Generic;
using UnityEngine;

namespace Obi
{
    public class ObiSolver : MonoBehaviour
    {
        public List<Vector4> positions = new List<Vector4>();
    }

    // A rope's solver is the one it sits under, as Obi's actors are.
    public class ObiRope : MonoBehaviour
    {
        public float stretchingScale = 1f;
        public List<ObiStructuralElement> elements = new List<ObiStructuralElement>();

        public ObiSolver solver => GetComponentInParent<ObiSolver>();

        public Vector3 GetParticlePosition(int solverIndex) => solver.transform.TransformPoint(solver.positions[solverIndex]);
    }

    public class ObiStructuralElement
    {
        public int particle1, particle2;
    }

    public class ObiParticleAttachment : MonoBehaviour { }
}
