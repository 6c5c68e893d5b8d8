/*
 * Shows and hides a confirmation overlay through its Animator, blocking clicks and interaction on
 * the powers panel's CanvasGroup while it is shown and restoring both on hide.
 */
using System;
using UnityEngine;

public class PresidentialPowersPanelConfirmationPanel : MonoBehaviour {

    public CanvasGroup powersPanelCanvasGroup;

    Animator animator;

    void Start () {
        animator = GetComponent<Animator>();
    }
	
	public void OpenConfirmationPanel()
    {
        try
        {
            // Both flags are switched off so the powers panel ignores input beneath the overlay.
            powersPanelCanvasGroup.interactable = false;
            powersPanelCanvasGroup.blocksRaycasts = false;
            animator.SetTrigger("Show");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    public void HideConfirmationPanel()
    {
        try
        {
            powersPanelCanvasGroup.interactable = true;
            powersPanelCanvasGroup.blocksRaycasts = true;
            animator.SetTrigger("Hide");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
