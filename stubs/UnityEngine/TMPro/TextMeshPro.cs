// Stand-in for TextMesh Pro (TMPro): text components keep their text and font asset; nothing is drawn.
// TextMeshProUGUI runs its own OnEnable and, each frame, its InternalUpdate, as TMP's update manager does.
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;
using UnityEngine.UI;

namespace TMPro
{
    public enum AtlasPopulationMode { Static, Dynamic }

    public class TMP_Asset : ScriptableObject { }

    public class TMP_FontAsset : TMP_Asset
    {
        public Font sourceFontFile { get; private set; }
        public AtlasPopulationMode atlasPopulationMode { get; private set; }

        public static TMP_FontAsset CreateFontAsset(Font font, int samplingPointSize, int atlasPadding, GlyphRenderMode renderMode,
            int atlasWidth, int atlasHeight, AtlasPopulationMode atlasPopulationMode = AtlasPopulationMode.Dynamic, bool enableMultiAtlasSupport = true)
        {
            if (font == null) return null;
            return new TMP_FontAsset { name = font.name + " SDF", sourceFontFile = font, atlasPopulationMode = atlasPopulationMode };
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public virtual TMP_FontAsset font { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text, ITickable
    {
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InternalUpdate() { }

        void ITickable.Tick() => InternalUpdate();
    }
}

namespace UnityEngine.TextCore.LowLevel
{
    public enum GlyphRenderMode { SMOOTH_HINTED = 4121, SMOOTH = 4117, RASTER_HINTED = 4122, RASTER = 4118, SDF = 4134, SDF8 = 8230, SDF16 = 16422, SDF32 = 32806, SDFAA_HINTED = 4169, SDFAA = 4165 }
}
