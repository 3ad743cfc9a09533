/*
 * Declares two fog enums. HeightFogType starts at 1, so a zero-initialised field holds no named
 * member, while NoiseAffect defaults to HeightOnly.
 */
namespace INab.BetterFog.Core
{
    
    // --------------------------
    // HeightFog Type
    // --------------------------
    public enum HeightFogType
    {
        Exponential = 1,
        ExponentialSquared = 2
    }

    // --------------------------
    // Type of Noise
    // --------------------------
    public enum NoiseAffect
    {
        HeightOnly,
        DistanceOnly,
        Both
    }
}
