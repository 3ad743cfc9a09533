// Stand-in for Lean GUI (Lean.Gui): LeanPulse counts its pulses.
namespace Lean.Gui
{
    public class LeanPulse : UnityEngine.MonoBehaviour { }
}
