/*
 * Shows a confirmation overlay and locks input on the panel underneath. Opening turns off the
 * interactable flag on the CanvasGroup of currentlyActivePanel and hiding turns it back on, so
 * each open needs a matching hide to restore input.
 */
using UnityEngine;

public class ConfirmationPanel : MonoBehaviour
{
    public GameObject currentlyActivePanel;

    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void OpenConfirmationPanel()
    {
        try
        {
            currentlyActivePanel.GetComponent<CanvasGroup>().interactable = false;
            animator.SetTrigger("Show");
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }

    public void HideConfirmationPanel()
    {
        try
        {
            currentlyActivePanel.GetComponent<CanvasGroup>().interactable = true;
            animator.SetTrigger("Hide");
        }
        catch (System.Exception ex)
        {
            Log.Error(ex.StackTrace);
        }
    }
}
