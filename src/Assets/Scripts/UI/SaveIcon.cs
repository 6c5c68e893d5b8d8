/*
 * Shows and hides the save indicator by calling into a grain effect.
 */
using UnityEngine;

public class SaveIcon : MonoBehaviour
{
    public GrainEffect grainEffect;

    public void Show() 
    {
        grainEffect.ShowGrainEffect();
    }

    public void Hide()
    {
        grainEffect.HideGrainEffect();
    }
}
