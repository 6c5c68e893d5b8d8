/*
 * Offers a way back to an unfinished bill. Showing is skipped when the panel is already on or the
 * bill is done; otherwise it remembers the bill and shows its name. Hiding forgets the bill.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContinueBillPanel : MonoBehaviour
{
    public bool isContinueBillPanelOn = false;
    public Bill currentBill;
    public TextMeshProUGUI billName;

    private Animator animator;
    public Button button;
    public CameraController cameraController;
    public TokenManager tokenManager;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void ShowContinueBillPanel(Bill bill)
    {
        if (!isContinueBillPanelOn && !bill.isBillDone)
        {
            currentBill = bill;
            animator.SetTrigger("Show");
            billName.text = bill.billName;
            isContinueBillPanelOn = true;
        }
    }

    public void HideContinueBillPanel()
    {
        if (isContinueBillPanelOn)
        {
            currentBill = null;
            animator.SetTrigger("Hide");
            isContinueBillPanelOn = false;
        }
    }

    /// <summary>
    /// Needs a current bill, so it works only while the panel is on; it locks the camera on the
    /// bill's token and zooms in.
    /// </summary>
    public void FocusOnToken()
    {
        cameraController.HubCameraLock(tokenManager.GetTokenByName(currentBill.tokenName));
        cameraController.ZoomIn();
    }
}
