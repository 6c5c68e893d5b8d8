/*
 * Follows the same pattern as the bill version, for decisions: showing needs the panel off and the
 * decision unfinished, then stores the decision and shows its name; hiding clears it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContinueDecisionPanel : MonoBehaviour
{
    public bool isContinueDecisionPanelOn = false;
    public Decision currentDecision;
    public TextMeshProUGUI decisionName;

    private Animator animator;
    public Button button;
    public CameraController cameraController;
    public TokenManager tokenManager;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void ShowContinueDecisionPanel(Decision decision)
    {
        if (!isContinueDecisionPanelOn && !decision.isDecisionDone)
        {
            currentDecision = decision;
            animator.SetTrigger("Show");
            decisionName.text = decision.decisionName;
            isContinueDecisionPanelOn = true;
        }
    }

    public void HideContinueDecisionPanel()
    {
        if (isContinueDecisionPanelOn)
        {
            currentDecision = null;
            animator.SetTrigger("Hide");
            isContinueDecisionPanelOn = false;
        }
    }
    
    /// <summary>
    /// Looks up the token named by the current decision, locks the camera on it and zooms in; with
    /// no current decision, as after hiding, there is no token name to look up.
    /// </summary>
    public void FocusOnToken()
    {
        cameraController.HubCameraLock(tokenManager.GetTokenByName(currentDecision.tokenName));
        cameraController.ZoomIn();
    }
}
