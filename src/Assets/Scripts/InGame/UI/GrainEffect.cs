/*
 * Shows or hides a grain overlay through animator triggers, using isGrainEffectOn so repeated
 * calls do not fire the same trigger again.
 */
using UnityEngine;

public class GrainEffect : MonoBehaviour
{
    public bool isGrainEffectOn;

    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void ShowGrainEffect()
    {
        if (!isGrainEffectOn)
        {
            animator.SetTrigger("Show");
            isGrainEffectOn = true;
        }
    }

    public void HideGrainEffect()
    {
        if (isGrainEffectOn)
        {
            animator.SetTrigger("Hide");
            isGrainEffectOn = false;
        }
    }
}
