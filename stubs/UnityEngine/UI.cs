// Stand-in for Unity (UnityEngine.UI graphics and the UnityEngine canvas components): state only, nothing drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public sealed class CanvasRenderer : Component
    {
        Mesh mesh;
        Material[] materials = new Material[0];

        public int materialCount
        {
            get { return materials.Length; }
            set { System.Array.Resize(ref materials, value); }
        }

        public void SetMesh(Mesh mesh) { this.mesh = mesh; }
        public void SetMaterial(Material material, int index) { materials[index] = material; }
        public Material GetMaterial(int index) { return materials[index]; }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Image : MaskableGraphic
    {
        float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    /// <summary>
    /// An empty class in this stub: it casts no rays and finds no UI objects under a pointer,
    /// unlike Unity's GraphicRaycaster, which gives the event system the graphics under a pointer.
    /// </summary>
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
