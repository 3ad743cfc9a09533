// Stand-in for Unity UI's Text: keeps its text and font; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public Font font { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
        }
    }
}
