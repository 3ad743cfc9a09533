/*
 * Declares four scratch card enums: render target, quality, erase or restore mode, and animation
 * coordinate space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ObjectPool = System.Collections.Generic.Stack<UnityEngine.GameObject>;

namespace ScratchCardAsset.Core
{
    public enum ScratchCardRenderType
    {
        MeshRenderer = 0,
        SpriteRenderer = 1,
        CanvasRenderer = 2,
    }

    public enum Quality
    {
        /// <summary>
        /// The values run opposite to quality, so a higher integer means lower quality.
        /// </summary>
        Low = 4,
        Medium = 2,
        High = 1
    }

    public enum ScratchMode
    {
        Erase,
        Restore
    }

    public enum ScratchAnimationSpace
    {
        UV,
        Texture
    }
}
