// Stand-in for Unity's physics queries and bodies: colliders have bounds, raycasts test them for real; there is no simulation (the host sends trigger and collision messages).
using System;

namespace UnityEngine
{
    public class BoxCollider : Collider { }
    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class WheelCollider : Collider { }
    public class Collider2D : Behaviour { }
    public class Rigidbody : Component { }
    public class PhysicMaterial : Object { }
    public class Joint : Component { }
    public class SpringJoint : Joint { }
    public struct Ray { }
    public struct RaycastHit { }
    public struct LayerMask { }
    public static class Physics { }
}
