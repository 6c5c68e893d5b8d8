/*
 * Switches the active Universal Render Pipeline asset among three presets assigned in the
 * Inspector; each setter stores its choice in currentQuality, then assigns it to
 * GraphicsSettings.renderPipelineAsset.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Rendering;

public class QualityManager : MonoBehaviour
{
    /// <summary>
    /// Within this class, only the three setters update it.
    /// </summary>
    public UniversalRenderPipelineAsset currentQuality;
    public UniversalRenderPipelineAsset lowQuality;
    public UniversalRenderPipelineAsset mediumQuality;
    public UniversalRenderPipelineAsset highQuality;

    public void SetLowQuality()
    {
        currentQuality = lowQuality;
        GraphicsSettings.renderPipelineAsset = currentQuality;
    }

    public void SetMediumQuality()
    {
        currentQuality = mediumQuality;
        GraphicsSettings.renderPipelineAsset = currentQuality;
    }

    public void SetHighQuality()
    {
        currentQuality = highQuality;
        GraphicsSettings.renderPipelineAsset = currentQuality;
    }
}
