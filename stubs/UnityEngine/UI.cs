// Stand-in for Unity's engine (not the real engine): UI components as plain data (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        // Graphics live on a RectTransform; a plain Transform is swapped for one, as Unity requires.
        public RectTransform rectTransform
        {
            get => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        internal float m_Fill = 1f;

        public float fillAmount { get => m_Fill; set => m_Fill = Mathf.Clamp(value, 0f, 1f); }
    }

    public class Text : MaskableGraphic
    {
        internal string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
    }
}

namespace UnityEngine.Events
{
}

namespace UnityEngine.Rendering
{
}
