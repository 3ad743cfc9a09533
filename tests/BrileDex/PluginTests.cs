/*
 * Loads the BrileDex plug-in through Chainloader from a fresh temporary plug-ins folder that holds
 * the shipped font bundle, a trimmed copy of it or nothing. The tests then check the Engine.Log
 * lines and the font names that UI Text and TextMeshProUGUI components end up with.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using BepInEx;
using BrileDex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.BrileDex
{
    public class PluginTests : GameTest
    {
        static readonly string ShippedBundle = Path.Combine(AppContext.BaseDirectory, "font");

        /// <summary>Starts the plug-in as BepInEx does, from a plug-ins folder holding the given bundle lines.</summary>
        static void LoadPlugin(string[] bundle)
        {
            // Empties Plugin's private static osFonts and fontAssets dictionaries first, because
            // statics would otherwise keep fonts from an earlier test's load.
            foreach (string dict in new[] { "osFonts", "fontAssets" })
                ((IDictionary)typeof(Plugin).GetField(dict, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
            string dir = Directory.CreateTempSubdirectory("plugins").FullName;
            // A null bundle writes no font file, which is the missing-bundle case.
            if (bundle != null) File.WriteAllLines(Path.Combine(dir, "font"), bundle);
            Paths.PluginPath = dir;
            Chainloader.LoadPlugins(typeof(Plugin).Assembly);
        }

        [Fact]
        public void LoadsEveryFontOfTheShippedBundle()
        {
            LoadPlugin(File.ReadAllLines(ShippedBundle));
            Assert.True(Logged("Loaded Inter-Medium."));
            Assert.Equal(11, Engine.Log.Count(l => l.Contains("] Loaded ")));
        }

        [Fact]
        public void MissingBundleAndMissingFontAreReported()
        {
            LoadPlugin(null);
            Assert.True(Logged("Font Inter-Medium not found"));

            Engine.Reset();
            // Drops each line that ends in ": Pixellari" unless it starts with "Font", so the
            // Pixellari entry stays listed but loses its data. Exactly one damaged-file log,
            // naming Pixellari, is then expected, while Inter-Medium still loads.
            LoadPlugin(File.ReadAllLines(ShippedBundle).Where(l => !l.EndsWith(": Pixellari") || l.StartsWith("Font")).ToArray());
            var damaged = Engine.Log.Where(l => l.Contains("The font file is damaged")).ToList();
            Assert.Single(damaged);
            Assert.Contains("[Pixellari]", damaged[0]);
            Assert.True(Logged("Loaded Inter-Medium."));
        }

        [Fact]
        public void UiTextGetsTheReplacementFontWhenEnabled()
        {
            LoadPlugin(File.ReadAllLines(ShippedBundle));
            var go = new GameObject("Label");
            // The object stays inactive while the component is added and its font is set, so the
            // swap checked below comes from SetActive(true) enabling it.
            go.SetActive(false);
            var text = go.AddComponent<Text>();
            text.font = new Font("Dogica");
            go.SetActive(true);
            Assert.Equal("Dogica-Regular", text.font.name);
        }

        [Fact]
        public void TmpTextGetsTheReplacementAssetWhenEnabledAndOnItsNextFrame()
        {
            LoadPlugin(File.ReadAllLines(ShippedBundle));
            var go = new GameObject("Title");
            go.SetActive(false);
            var tmp = go.AddComponent<TextMeshProUGUI>();
            tmp.font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            tmp.font.name = "dogica-pixel SDF";
            go.SetActive(true);
            Assert.Equal("DogicaPixel-Regular", tmp.font.name);

            // This text is already active when its font is set, after its OnEnable has run, so
            // "dogicapixel SDF" is replaced only once Engine.Step runs a frame.
            var late = new GameObject("Late").AddComponent<TextMeshProUGUI>();
            late.font = ScriptableObject.CreateInstance<TMP_FontAsset>();
            late.font.name = "dogicapixel SDF";
            Engine.Step();
            Assert.Equal("DogicaPixel-Regular", late.font.name);
        }
    }
}
