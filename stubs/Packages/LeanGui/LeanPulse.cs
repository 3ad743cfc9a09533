// Stand-in for Lean GUI (Lean.Gui): nothing is drawn, so LeanPulse counts its pulses (PackageHost.Pulses).
namespace Lean.Gui
{
    public class LeanPulse : UnityEngine.MonoBehaviour
    {
        internal int pulses;

        public void Pulse() => pulses++;
    }
}
