// Stand-in for Unity's Animation Rigging package (UnityEngine.Animations.Rigging): rigs keep their
// weights and constraints their data (the sources they aim at); no pose is computed.
using System;

namespace UnityEngine.Animations.Rigging
{
    public class Rig : MonoBehaviour
    {
        float w = 1f;
        public float weight { get => w; set => w = Mathf.Clamp01(value); }
    }

    public class RigBuilder : MonoBehaviour
    {
        /// <summary>Rebuilds the rig graph from the constraints' data; the stand-in has no graph, so it always succeeds.</summary>
        public bool Build() => true;
    }

    public struct WeightedTransform
    {
        public Transform transform;
        public float weight;
        public WeightedTransform(Transform transform, float weight) { this.transform = transform; this.weight = weight; }
    }

    /// <summary>A value list of weighted transforms: a copy changes apart from the original until it is assigned back.</summary>
    public struct WeightedTransformArray
    {
        WeightedTransform[] items;

        public WeightedTransformArray(int size) { items = new WeightedTransform[size]; }

        public int Count => items?.Length ?? 0;

        public WeightedTransform this[int index]
        {
            get => items[index];
            set => Set(index, value);
        }

        public void SetTransform(int index, Transform transform) => Set(index, new WeightedTransform(transform, Count > index ? items[index].weight : 1f));

        void Set(int index, WeightedTransform value)
        {
            if (index < 0 || index >= Count) throw new IndexOutOfRangeException();
            items = (WeightedTransform[])items.Clone();
            items[index] = value;
        }
    }

    public struct MultiAimConstraintData
    {
        public WeightedTransformArray sourceObjects { get; set; }
    }

    public class MultiAimConstraint : MonoBehaviour
    {
        MultiAimConstraintData m_Data;
        public ref MultiAimConstraintData data => ref m_Data;
    }
}
