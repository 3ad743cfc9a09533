using UnityEngine;

namespace ScratchCardAsset.Core
{
    /// <summary>
    /// The card's scratch layer as a grid of cells that are covered or cleared. Erase clears the
    /// cells under the brush, Restore covers them again; the progress is the cleared share of the
    /// card.
    /// </summary>
    public class ScratchCard
    {
        private readonly bool[] covered;
        private readonly ProgressAccuracy progressAccuracy;

        public int Width { get; }
        public int Height { get; }
        public ScratchMode Mode { get; set; }

        public ScratchCard(int width, int height, ProgressAccuracy progressAccuracy)
        {
            Width = width;
            Height = height;
            this.progressAccuracy = progressAccuracy;
            covered = new bool[width * height];
            Fill();
        }

        /// <summary>
        /// Covers the whole card again.
        /// </summary>
        public void Fill()
        {
            for (int i = 0; i < covered.Length; i++)
            {
                covered[i] = true;
            }
        }

        /// <summary>
        /// Position and radius are in cells; cells whose centre lies within the radius change.
        /// </summary>
        public void ScratchHole(Vector2 position, float radius)
        {
            int minX = Mathf.Max(0, Mathf.FloorToInt(position.x - radius));
            int maxX = Mathf.Min(Width - 1, Mathf.CeilToInt(position.x + radius));
            int minY = Mathf.Max(0, Mathf.FloorToInt(position.y - radius));
            int maxY = Mathf.Min(Height - 1, Mathf.CeilToInt(position.y + radius));
            for (int y = minY; y <= maxY; y++)
            {
                for (int x = minX; x <= maxX; x++)
                {
                    float dx = x + 0.5f - position.x;
                    float dy = y + 0.5f - position.y;
                    if (dx * dx + dy * dy <= radius * radius)
                    {
                        covered[y * Width + x] = Mode == ScratchMode.Restore;
                    }
                }
            }
        }

        /// <summary>
        /// Holes every half radius along the line, so a fast stroke leaves no gaps.
        /// </summary>
        public void ScratchLine(Vector2 from, Vector2 to, float radius)
        {
            int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(from, to) / Mathf.Max(radius * 0.5f, 0.5f)));
            for (int i = 0; i <= steps; i++)
            {
                ScratchHole(Vector2.Lerp(from, to, (float)i / steps), radius);
            }
        }

        /// <summary>
        /// Share of cleared cells, 0 to 1. Default accuracy samples every fourth cell each way,
        /// High reads them all.
        /// </summary>
        public float GetProgress()
        {
            int step = progressAccuracy == ProgressAccuracy.High ? 1 : 4;
            int sampled = 0;
            int cleared = 0;
            for (int y = 0; y < Height; y += step)
            {
                for (int x = 0; x < Width; x += step)
                {
                    sampled++;
                    if (!covered[y * Width + x])
                    {
                        cleared++;
                    }
                }
            }
            return sampled == 0 ? 0f : (float)cleared / sampled;
        }
    }
}
