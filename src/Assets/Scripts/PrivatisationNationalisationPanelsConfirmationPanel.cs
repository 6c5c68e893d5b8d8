/*
 * Shows and hides a confirmation panel, turning off interaction and raycasts on a separate canvas
 * group while it is up and restoring both when it hides.
 */
using System;
using UnityEngine;

public class PrivatisationNationalisationPanelsConfirmationPanel : MonoBehaviour
{
    public CanvasGroup panelCanvasGroup;
    Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void OpenConfirmationPanel()
    {
        try
        {
            // With blocksRaycasts off, clicks no longer reach that group's controls, so the panel
            // beneath stays unusable until HideConfirmationPanel.
            panelCanvasGroup.interactable = false;
            panelCanvasGroup.blocksRaycasts = false;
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
            panelCanvasGroup.interactable = true;
            panelCanvasGroup.blocksRaycasts = true;
            animator.SetTrigger("Hide");
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
