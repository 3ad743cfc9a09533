// Stand-in for TextMesh Pro (TMPro): text components keep their text, font asset and settings; nothing
// is drawn, but each mesh update (ForceMeshUpdate, or the frame after the text changed) lays the text
// out plainly into textInfo: the characters shown (rich-text tags left out), one quad of four vertices
// each, one fixed advance a character and one line height (the font size) a line. A text whose text
// changed raises TMPro_EventManager.TEXT_CHANGED_EVENT at that update.
// TextMeshProUGUI runs its own OnEnable and, each frame, its InternalUpdate, as TMP's update manager does.
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;
using UnityEngine.UI;

namespace TMPro
{
    public enum AtlasPopulationMode { Static, Dynamic }

    public class TMP_Asset : ScriptableObject { }

    public class TMP_FontAsset : TMP_Asset
    {
        /// <summary>TMP's default font asset, which new text components get.</summary>
        internal static readonly TMP_FontAsset defaultAsset = new TMP_FontAsset { name = "LiberationSans SDF" };

        public Font sourceFontFile { get; private set; }
        public AtlasPopulationMode atlasPopulationMode { get; private set; }

        public static TMP_FontAsset CreateFontAsset(Font font, int samplingPointSize, int atlasPadding, GlyphRenderMode renderMode,
            int atlasWidth, int atlasHeight, AtlasPopulationMode atlasPopulationMode = AtlasPopulationMode.Dynamic, bool enableMultiAtlasSupport = true)
        {
            if (font == null) return null;
            return new TMP_FontAsset { name = font.name + " SDF", sourceFontFile = font, atlasPopulationMode = atlasPopulationMode };
        }
    }

    public struct TMP_CharacterInfo
    {
        public char character;
        public bool isVisible;
        public int vertexIndex;
        public int materialReferenceIndex;
    }

    public struct TMP_MeshInfo
    {
        public Mesh mesh;
        public Vector3[] vertices;
    }

    public class TMP_TextInfo
    {
        public int characterCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_MeshInfo[] meshInfo = { new TMP_MeshInfo { mesh = new Mesh(), vertices = new Vector3[0] } };
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        static readonly Regex tags = new Regex("<[^<>]+>");
        string content = "";
        bool meshDirty = true, textChanged;

        public virtual string text
        {
            get => content;
            set
            {
                value = value ?? "";
                if (value == content) return;
                content = value;
                meshDirty = textChanged = true;
            }
        }

        public virtual TMP_FontAsset font { get; set; } = TMP_FontAsset.defaultAsset;
        public float fontSize { get; set; } = 36f;
        public float characterSpacing { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public TMP_TextInfo textInfo { get; } = new TMP_TextInfo();

        /// <summary>A plain estimate: the number of lines of the text times the font size.</summary>
        public float renderedHeight => content.Length == 0 ? 0f : (tags.Replace(content, "").Split('\n').Length) * fontSize;

        /// <summary>Lays the text out again into textInfo (only while the text is active and enabled, as TMP does).</summary>
        public void ForceMeshUpdate()
        {
            if (!isActiveAndEnabled) return;
            string shown = tags.Replace(content, "");
            TMP_TextInfo info = textInfo;
            info.characterCount = shown.Length;
            info.characterInfo = new TMP_CharacterInfo[shown.Length];
            var vertices = new Vector3[shown.Length * 4];
            float advance = fontSize * (0.5f + characterSpacing / 100f);
            for (int i = 0, line = 0, column = 0; i < shown.Length; i++, column++)
            {
                char c = shown[i];
                info.characterInfo[i] = new TMP_CharacterInfo { character = c, isVisible = !char.IsWhiteSpace(c), vertexIndex = 4 * i };
                float x = column * advance, top = -line * fontSize, bottom = top - fontSize;
                vertices[4 * i] = new Vector3(x, bottom);
                vertices[4 * i + 1] = new Vector3(x, top);
                vertices[4 * i + 2] = new Vector3(x + advance, top);
                vertices[4 * i + 3] = new Vector3(x + advance, bottom);
                if (c == '\n') { line++; column = -1; }
            }
            info.meshInfo[0].vertices = vertices;
            info.meshInfo[0].mesh.vertices = (Vector3[])vertices.Clone();
            meshDirty = false;
            if (!textChanged) return;
            textChanged = false;
            TMPro_EventManager.TEXT_CHANGED_EVENT.Call(this);
        }

        /// <summary>Hands a sub-mesh to the canvas; nothing is drawn here.</summary>
        public void UpdateGeometry(Mesh mesh, int index) { }

        protected override void OnEnable()
        {
            base.OnEnable();
            meshDirty = true;
        }

        internal void UpdateMeshIfDirty()
        {
            if (meshDirty) ForceMeshUpdate();
        }
    }

    public class TextMeshProUGUI : TMP_Text, ITickable
    {
        protected override void OnEnable()
        {
            base.OnEnable();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InternalUpdate() { }

        void ITickable.Tick()
        {
            InternalUpdate();
            UpdateMeshIfDirty();
        }
    }
}

namespace UnityEngine.TextCore.LowLevel
{
    public enum GlyphRenderMode { SMOOTH_HINTED = 4121, SMOOTH = 4117, RASTER_HINTED = 4122, RASTER = 4118, SDF = 4134, SDF8 = 8230, SDF16 = 16422, SDF32 = 32806, SDFAA_HINTED = 4169, SDFAA = 4165 }
}
