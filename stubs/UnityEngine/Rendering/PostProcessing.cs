// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing): a volume's
// profile keeps the effect settings it holds; nothing is rendered.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        PostProcessProfile own;

        /// <summary>The volume's profile (a blank one when the scene gave none).</summary>
        public PostProcessProfile profile
        {
            get => own ?? (own = ScriptableObject.CreateInstance<PostProcessProfile>());
            set => own = value;
        }
    }

    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessEffectSettings : ScriptableObject { }
    public class ColorGrading : PostProcessEffectSettings { }
}
