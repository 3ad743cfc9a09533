// Stand-in for Unity's Animation Rigging package (UnityEngine.Animations.Rigging): rigs keep their weights.
namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour { }
    public class RigBuilder : MonoBehaviour { }
    public class MultiAimConstraint : MonoBehaviour { }
}
