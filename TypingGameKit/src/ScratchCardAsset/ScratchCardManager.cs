using ScratchCardAsset.Core;
using UnityEngine;

namespace ScratchCardAsset
{
    /// <summary>
    /// Keeps the ScratchCard of this object's surface and, while InputEnabled, scratches it where
    /// the mouse is dragged over it. The surface is cardSize local units, centred on the transform
    /// and facing along its forward axis.
    /// </summary>
    public class ScratchCardManager : MonoBehaviour
    {
        [SerializeField] private Vector2 cardSize = Vector2.one;
        [SerializeField] private int textureWidth = 256;
        [SerializeField] private int textureHeight = 256;
        [SerializeField] private Quality quality = Quality.High;
        [SerializeField] private ScratchMode mode = ScratchMode.Erase;
        [SerializeField] private ProgressAccuracy progressAccuracy = ProgressAccuracy.Default;
        [Tooltip("Brush radius in local units of the card.")]
        [SerializeField] private float brushSize = 0.05f;

        private ScratchCard card;
        private Vector2 lastPoint;
        private bool isScratching;

        /// <summary>
        /// Made on first use, so it exists even if the object has not been active yet. Quality
        /// divides the resolution: Low keeps a quarter of the cells each way.
        /// </summary>
        public ScratchCard Card
        {
            get
            {
                if (card == null)
                {
                    card = new ScratchCard(textureWidth / (int)quality, textureHeight / (int)quality, progressAccuracy);
                }
                return card;
            }
        }

        public bool InputEnabled { get; set; }

        public void FillScratchCard()
        {
            Card.Fill();
            isScratching = false;
        }

        private void Update()
        {
            if (!InputEnabled || !Input.GetMouseButton(0) || !TryGetCardPoint(out Vector2 point))
            {
                isScratching = false;
                return;
            }

            Card.Mode = mode;
            float radius = brushSize / cardSize.x * Card.Width;
            if (isScratching)
            {
                Card.ScratchLine(lastPoint, point, radius);
            }
            else
            {
                Card.ScratchHole(point, radius);
            }
            lastPoint = point;
            isScratching = true;
        }

        /// <summary>
        /// Where the mouse ray meets the card's plane, in cells; false when it misses the card.
        /// </summary>
        private bool TryGetCardPoint(out Vector2 point)
        {
            point = Vector2.zero;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            float facing = Vector3.Dot(ray.direction, transform.forward);
            if (Mathf.Approximately(facing, 0f))
            {
                return false;
            }
            float distance = Vector3.Dot(transform.position - ray.origin, transform.forward) / facing;
            if (distance < 0f)
            {
                return false;
            }

            Vector3 local = transform.InverseTransformPoint(ray.origin + ray.direction * distance);
            float u = local.x / cardSize.x + 0.5f;
            float v = local.y / cardSize.y + 0.5f;
            if (u < 0f || u > 1f || v < 0f || v > 1f)
            {
                return false;
            }
            point = new Vector2(u * Card.Width, v * Card.Height);
            return true;
        }
    }
}
