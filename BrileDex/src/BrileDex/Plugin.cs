/*
 * Replaces fonts in Unity UI Text and TextMeshPro components with fonts from an asset bundle file
 * named font in the BepInEx plugin folder. Awake loads each bundled font and registers it under
 * several lowercase aliases in two shared static dictionaries, then applies the Harmony patches
 * declared in this class. Each patch normalizes the component's current font name and looks it up,
 * taking an exact alias first and otherwise the first alias that contains the name. TextMeshPro
 * fonts are swapped on enable and again before each internal update. The fonts must be registered
 * before patching, since the patches only read the dictionaries.
 */
using BepInEx;
using BepInEx.Logging;
using BepInEx.Unity.Mono;
using HarmonyLib;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace BrileDex
{
    [BepInPlugin(MyPluginInfo.PLUGIN_GUID, MyPluginInfo.PLUGIN_NAME, MyPluginInfo.PLUGIN_VERSION)]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Static and hiding the base instance logger, so the static patch methods and
        /// CreateFontAssetown can log.
        /// </summary>
        internal new static ManualLogSource Logger;

        /// <summary>
        /// Legacy UI fonts keyed by normalized alias (lowercase, with dotless ı written as i);
        /// LoadFont fills this table and fontAssets with the same keys.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, Font> osFonts = new System.Collections.Generic.Dictionary<string, Font>();
        /// <summary>
        /// TextMeshPro counterparts of osFonts, read by both TMP patches.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, TMP_FontAsset> fontAssets = new System.Collections.Generic.Dictionary<string, TMP_FontAsset>();

        private void Awake()
        {
            Logger = base.Logger;
            Logger.LogInfo($"Plugin {MyPluginInfo.PLUGIN_GUID} is loaded!");
            var harmony = new Harmony("DeftonesBeepInEX");

            // Each second argument is a pipe-separated alias list. An alias repeated across calls
            // makes Dictionary.Add throw, which LoadFont catches and logs, leaving the earlier
            // keys of that call registered.
            LoadFont("Dogica-Bold", "Dogica-Bold");
            LoadFont("Dogica-Regular", "Dogica-Regular|Dogica");
            LoadFont("DogicaPixel-Bold", "DogicaPixel-Bold|dogica-pixel-bold");
            LoadFont("DogicaPixel-Regular", "DogicaPixel-Regular|dogicapixel|dogica-pixel");
            LoadFont("Inter-Bold", "Inter-Bold");
            LoadFont("Inter-Light", "Inter-Light|Jenriv-Regular|SUBTITLE FONT");
            LoadFont("Inter-Medium", "Inter-Medium|Arial|m 8pt|liberationsans");
            LoadFont("Inter-Regular", "Inter-Regular");
            LoadFont("m6x11", "m6x11");
            LoadFont("VCR FONT", "vcr font");
            LoadFont("Pixellari", "Pixellari");
            // Runs after all fonts are registered so no patch sees a partial table; only patches
            // declared on Plugin are applied.
            harmony.CreateClassProcessor(typeof(Plugin)).Patch();
        }


        /// <summary>
        /// Builds a dynamic TMP asset from a Font at the given sampling size, with padding 9, SDFAA
        /// rendering and a 2048x2048 atlas; it logs and returns null if creation fails.
        /// </summary>
        public static TMP_FontAsset CreateFontAssetown(Font font, int size)
        {
            TMP_FontAsset tmp_FontAsset = TMP_FontAsset.CreateFontAsset(font, size, 9, GlyphRenderMode.SDFAA, 2048, 2048, AtlasPopulationMode.Dynamic, true);
            if (tmp_FontAsset)
            {
                Logger.LogInfo($"TMP font load ok");
                return tmp_FontAsset;
            }
            else
            {
                Logger.LogInfo($"TMP font load error");
            }
            return null;
        }

        public void LoadFont(string fontName, string replaceName)
        {
            try
            {
                // The same bundle file is opened on every call, and it must hold both a Font and a
                // TMP_FontAsset named fontName.
                string bundlePath = Paths.PluginPath + "/font";
                if (File.Exists(bundlePath))
                {
                    AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);

                    Font font = bundle.LoadAsset<Font>(fontName);

                    TMP_FontAsset tmpFont = bundle.LoadAsset<TMP_FontAsset>(fontName + "");

                    if (font != null && tmpFont != null)
                    {
                        foreach (var key in replaceName.Split("|"))
                        {
                            // For "Inter-Medium|Arial|m 8pt|liberationsans" this adds the keys
                            // inter-medium, arial, m 8pt and liberationsans to both tables.
                            osFonts.Add(key.ToLower()?.Replace("ı", "i"), font);
                            fontAssets.Add(key.ToLower()?.Replace("ı", "i"), tmpFont);
                        }
                        Logger.LogInfo($"Loaded {fontName}.");
                    }
                    else
                    {
                        Logger.LogError("The font file is damaged. Please check the file: " + bundlePath + " [" + fontName + "]");
                    }
                    // Unload(false) releases the bundle but keeps the loaded fonts usable, and it
                    // lets the next LoadFont call open the same file again.
                    bundle.Unload(false);
                }
                else
                {
                    Logger.LogError($"Font {fontName} not found, Please check the path: {bundlePath}");
                }
            }
            catch (System.Exception e)
            {
                Logger.LogError("Load font exception:" + e.Message + "\n" + e.StackTrace);

            }
        }

        [HarmonyPostfix]
        [HarmonyPatch(typeof(UnityEngine.UI.Text), "OnEnable")]
        public static void FontPatch(UnityEngine.UI.Text __instance)
        {
            // Normalizes the name the way aliases were stored and also drops " sdf", so
            // "LiberationSans SDF" becomes "liberationsans", an exact alias of Inter-Medium.
            string fontName = __instance.font.name?.ToLower()?.Replace("ı", "i")?.Replace(" sdf", "");
            if (fontName != null)
            {
                // An exact alias finds its own font; otherwise the first alias containing the
                // current name, in dictionary order; for example "inter" matches "inter-bold" or
                // "inter-light", whichever comes first.
                var font = osFonts.TryGetValue(fontName, out var exact) ? exact : osFonts?.FirstOrDefault(x => x.Key.Contains(fontName)).Value;
                // With no exact or partial match, FirstOrDefault yields a default pair whose null
                // Value leaves the font unchanged; an empty name is contained in every key, so it
                // takes the first entry.
                if (font != null)
                {
                    __instance.font = font;
                }
            }
        }

        /// <summary>
        /// As a prefix, this swaps the font before TextMeshPro's own OnEnable uses it.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPatch(typeof(TextMeshProUGUI), "OnEnable")]
        public static void TMPFontPatch(TextMeshProUGUI __instance)
        {
            string fontName = __instance.font.name?.ToLower()?.Replace("ı", "i")?.Replace(" sdf", "");
            if (fontName != null)
            {
                var font = fontAssets.TryGetValue(fontName, out var exact) ? exact : fontAssets?.FirstOrDefault(x => x.Key.Contains(fontName)).Value;
                if (font != null)
                {
                    __instance.font = font;
                }
            }
        }

        /// <summary>
        /// Repeats the lookup before each internal update so a font assigned after enabling is
        /// replaced again; a font that was already swapped normalizes to its own alias and maps
        /// back to itself.
        /// </summary>
        [HarmonyPrefix]
        [HarmonyPatch(typeof(TextMeshProUGUI), "InternalUpdate")]
        public static void TMPFontUpdatePatch(TextMeshProUGUI __instance)
        {
            string fontName = __instance.font.name?.ToLower()?.Replace("ı", "i")?.Replace(" sdf", "");
            if (fontName != null)
            {
                var font = fontAssets.TryGetValue(fontName, out var exact) ? exact : fontAssets?.FirstOrDefault(x => x.Key.Contains(fontName)).Value;
                if (font != null)
                {
                    __instance.font = font;
                }
            }
        }
    }
}
