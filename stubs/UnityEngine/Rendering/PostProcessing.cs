// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): volumes and their effect settings keep their values.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour { }
    public class PostProcessEffectSettings : ScriptableObject { }
    public class ColorGrading : PostProcessEffectSettings { }
}
