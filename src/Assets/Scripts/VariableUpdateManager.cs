using UnityEngine;

public class VariableUpdateManager : MonoBehaviour
{
    public NewsPanel newsPanel;
    public OverviewPanel overviewPanel;
    public CodexPanel codexPanel;
    public JournalPanel journalPanel;
    public TopLeftPanel topLeftPanel;
    public ReportPanel reportPanel;
    public CountryReportPanel countryReportPanel;
    public TokenManager tokenManager;
    public MapLayerManager mapLayerManager;
    public PoliticalConnectionsPanel politicalConnectionsPanel;

    // updates all panels/variables on startup and when advancing to a new turn
    public void CheckForAllPanelVariableUpdates()
    {
        // update panel info
        newsPanel.CheckForNews();
        overviewPanel.CheckForPoliciesAndSituations();
        codexPanel.CheckForCodexEntries();
        journalPanel.CheckForJournalEntries();
        topLeftPanel.CheckForStats();
        reportPanel.CheckForReports();
        countryReportPanel.CheckForCountryReports();
        politicalConnectionsPanel.CheckForPanelUpdates();
    }
    // checks ConversationCondition, DecisionCondition, and BillCondition for each City Token and CountryConversationCondition for each Country token to see if a lua variable or value has changed that should update conversation, decision, or bill condition
    void UpdateTokenConditionChecks()
    {
        // update all city token conversation indicators
        foreach (GameObject city in tokenManager.cityTokens)
        {
            city.GetComponent<ConversationCondition>().CheckForConversationCondition();
            city.GetComponent<DecisionCondition>().CheckForDecisionCondition();
            city.GetComponent<BillCondition>().CheckForBillCondition();
        }
        foreach (GameObject country in tokenManager.countryTokens)
        {
            country.GetComponent<CountryConversationCondition>().CheckForCountryConversationCondition();
        }
    }
    // checks all map layers to see if map needs to update
    public void CheckForMapLayerUpdates()
    {
        mapLayerManager.CheckForMapLayerUpdates();
    }
    // called on initialization
    public void InitializePanels()
    {
        politicalConnectionsPanel.InitializePanelVariables();
        codexPanel.InitializePanelVariables();
        journalPanel.InitializeJournalPanel();
        newsPanel.InitializeNewsPanel();
        overviewPanel.InitializeOverviewPanel();
        topLeftPanel.CheckForStats();
        reportPanel.InitializeReportPanel();
        countryReportPanel.InitializeCountryReportPanel();
        CheckForMapLayerUpdates();
        // updates all token condition checks
        UpdateTokenConditionChecks();
    }
    // does a full check for all updated panels/variables
    public void RunUpdateCycle()
    {
        CheckForAllPanelVariableUpdates();
        CheckForMapLayerUpdates();
        // updates all token condition checks
        UpdateTokenConditionChecks();
    }
}
