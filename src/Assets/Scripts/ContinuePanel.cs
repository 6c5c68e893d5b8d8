/*
 * Shows a continue interstitial for one of the policy panels and, when it is dismissed, opens the
 * panel it stood for. ShowContinuePanel fires the Show trigger, sets the title for the given
 * PanelType and remembers that type. HideContinuePanel fires Hide and uses the remembered type to
 * open the matching panel. Each call is ignored unless isContinuePanelOn is in the opposite state,
 * so a Show while already showing does not replace the stored type.
 */
using TMPro;
using UnityEngine;

public class ContinuePanel : MonoBehaviour
{
    public bool isContinuePanelOn;

    public TextMeshProUGUI panelTitle;
    public PresidentialPowersPanel presidentialPowersPanel;
    public BudgetPanel budgetPanel;
    public PrivatisationNationalisationPanel privatisationNationalisationPanel;
    public ConstitutionalChangesPanel reformistConstitutionalChangesPanel;
    public ConstitutionalChangesPanel dictatorConstitutionalChangesPanel;
    public EmergencyActPanel emergencyActPanel;

    /// <summary>
    /// Remembered by ShowContinuePanel so HideContinuePanel knows which panel to open; the two
    /// constitutional types share a title but lead to different panels.
    /// </summary>
    public PanelType panelType;

    private Animator animator;

    private void Start()
    {
        // Cached in Start, so ShowContinuePanel and HideContinuePanel need Start to have run
        // first.
        animator = GetComponent<Animator>();
    }

    public void ShowContinuePanel(PanelType panelType)
    {
        if (!isContinuePanelOn)
        {
            animator.SetTrigger("Show");
            // A PanelType not listed here leaves the previous title text in place.
            switch (panelType)
            {
                case PanelType.BudgetPanel:
                    panelTitle.text = "Budget";
                    break;
                case PanelType.NationalisationPanel:
                    panelTitle.text = "Nationalisation";
                    break;
                case PanelType.PresidentialPowersPanel:
                    panelTitle.text = "Presidential Powers";
                    break;
                case PanelType.PrivatisationPanel:
                    panelTitle.text = "Privatisation";
                    break;
                case PanelType.DictatorConstitutionalChangesPanel:
                    panelTitle.text = "Constitutional Changes";
                    break;
                case PanelType.ReformistConstitutionalChangesPanel:
                    panelTitle.text = "Constitutional Changes";
                    break;
                case PanelType.EmergencyActPanel:
                    panelTitle.text = "Emergency Decree";
                    break;
            }
            // The parameter shadows this field, hence the explicit this.
            this.panelType = panelType;
            isContinuePanelOn = true;
        }
    }

    public void HideContinuePanel()
    {
        if (isContinuePanelOn)
        {
            animator.SetTrigger("Hide");
            // Only the types listed here open a follow-up panel; any other stored type just plays
            // the Hide animation.
            switch (panelType)
            {
                case PanelType.BudgetPanel:
                    budgetPanel.OpenBudgetPanel();
                    break;
                case PanelType.NationalisationPanel:
                    privatisationNationalisationPanel.OpenNationalisationPanel();
                    break;
                case PanelType.PresidentialPowersPanel:
                    presidentialPowersPanel.OpenPresidentialPowersPanel();
                    break;
                case PanelType.PrivatisationPanel:
                    privatisationNationalisationPanel.OpenPrivatisationPanel();
                    break;
                case PanelType.DictatorConstitutionalChangesPanel:
                    dictatorConstitutionalChangesPanel.ShowConstitutionalChangesPanel();
                    break;
                case PanelType.ReformistConstitutionalChangesPanel:
                    reformistConstitutionalChangesPanel.ShowConstitutionalChangesPanel();
                    break;
                case PanelType.EmergencyActPanel:
                    emergencyActPanel.ShowEmergencyActPanel();
                    break;
            }
            // Cleared after the follow-up panel is opened, so the next ShowContinuePanel can run
            // again.
            isContinuePanelOn = false;
        }
    }
}
