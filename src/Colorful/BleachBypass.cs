/*
 * Image effect that blends a bleach-bypass look into the rendered frame by an adjustable amount,
 * or copies the frame unchanged when that amount is zero or below.
 */
using UnityEngine;

namespace Colorful
{
    [ExecuteInEditMode]
    [AddComponentMenu("Colorful FX/Color Correction/Bleach Bypass")]
    [HelpURL("http://docs.example/colorful/doc/color-correction/bleach-bypass.html")]
    public class BleachBypass : BaseEffect
    {
        [Range(0f, 1f), Tooltip("Blending factor.")]
        public float Amount = 1f;

        protected override void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // At zero blend the material pass is skipped entirely, so the frame costs only a plain
            // copy.
            if (Amount <= 0f)
            {
                Graphics.Blit(source, destination);
                return;
            }

            Material.SetFloat("_Amount", Amount);
            Graphics.Blit(source, destination, Material);
        }
    }
}
