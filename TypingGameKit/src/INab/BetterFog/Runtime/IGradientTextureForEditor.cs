/*
 * Contract for building, reloading and returning a Texture2D.
 */
using UnityEngine;

namespace INab.BetterFog.Runtime
{
    public interface IGradientTextureForEditor
    {
        void CreateTexture();
        Texture2D GetTexture();
        void LoadExisitingTexture();
    }
}
