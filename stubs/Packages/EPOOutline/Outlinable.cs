// Stand-in for Easy Performant Outline (EPOOutline): nothing is drawn; an outline keeps its style, colours
// and fill pass.
using System.Collections.Generic;
using UnityEngine;

namespace EPOOutline
{
    /// <summary>
    /// Fill-pass colours are stored by property name; a name never set reads back as Color.clear.
    /// </summary>
    public enum RenderStyle { Single = 1, FrontBack = 2 }

    public class Outlinable : MonoBehaviour
    {
        public RenderStyle RenderStyle { get; set; } = RenderStyle.Single;
        public OutlineProperties FrontParameters { get; } = new OutlineProperties();
        public OutlineProperties BackParameters { get; } = new OutlineProperties();

        public class OutlineProperties
        {
            public Color Color { get; set; } = Color.white;
            public SerializedPass FillPass { get; } = new SerializedPass();
        }
    }

    public class SerializedPass
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Shader Shader { get; set; }
        public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
        public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : Color.clear;
    }
}
