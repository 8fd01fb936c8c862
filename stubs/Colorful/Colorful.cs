// Stand-in for Colorful FX: the image-effect base and the 3D lookup filter (no rendering: OnRenderImage is never called).
using UnityEngine;

namespace Colorful
{
    public abstract class BaseEffect : MonoBehaviour
    {
        public Shader Shader;
        Material material;

        protected Material Material
        {
            get
            {
                if (material == null)
                    material = new Material(Shader);
                return material;
            }
        }

        protected abstract void OnRenderImage(RenderTexture source, RenderTexture destination);
    }

    public class LookupFilter3D : BaseEffect
    {
        public Texture2D LookupTexture;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            Graphics.Blit(source, destination);
        }
    }
}
