using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the policy and situation items of one category. Items are looked up by GameObject name,
/// which is the policy or situation text. List.Find returns the first match, so that text is what
/// identifies an item within its list.
/// </summary>
public class OverviewCategoryPanel : MonoBehaviour
{
    /// <summary>
    /// This contains the policies that are shown on this category panel.
    /// </summary>
    public List<Policy> panelPolicies = new List<Policy>();

    /// <summary>
    /// This contains the situations that are shown on this category panel.
    /// </summary>
    public List<Situation> panelSituations = new List<Situation>();

    /// <summary>
    /// This contains the policy items instantiated on this category panel, each named after its policy text.
    /// </summary>
    public List<GameObject> instantiatedPanelPolicies = new List<GameObject>();

    /// <summary>
    /// This contains the situation items instantiated on this category panel, each named after its situation text.
    /// </summary>
    public List<GameObject> instantiatedPanelSituations = new List<GameObject>();

    /// <summary>
    /// These are the template items that are copied for every new policy and situation.
    /// </summary>
    public GameObject templatePolicy, templateSituation;

    /// <summary>
    /// These are the scroll views of the policy and situation lists.
    /// </summary>
    public ScrollRect policiesScrollRect, situationsScrollRect;

    /// <summary>
    /// These are the name and description texts of the selected policy or situation.
    /// </summary>
    public TextMeshProUGUI overviewItemName, overviewItemDescription;

    /// <summary>
    /// Method that instantiates the overview item of a newly added policy.
    /// </summary>
    public void InstantiatePolicy(Policy policy)
    {
        try
        {
            instantiatedPanelPolicies.Add(InstantiateOverviewItem(templatePolicy, policy.policyText, policy.policyTooltip));
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that instantiates the overview item of a newly added situation, with its text in the severity color.
    /// </summary>
    public void InstantiateSituation(Situation situation, Color32 severityColor)
    {
        try
        {
            // The severity color goes on the same TextMeshProUGUI that holds the item name.
            GameObject situationItem = InstantiateOverviewItem(templateSituation, situation.situationText, situation.situationTooltip);
            situationItem.GetComponent<TextMeshProUGUI>().color = severityColor;
            instantiatedPanelSituations.Add(situationItem);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that sorts the situation items based on severity priority (i.e. High first).
    /// </summary>
    public void SortInstantiatedSituations()
    {
        try
        {
            // Each item is matched back to its situation by name, and its severity string is
            // parsed with Enum.Parse, which is case-sensitive. Items are ordered by the enum's
            // numeric value, largest first. A failed parse, or an item with no matching situation,
            // throws before the assignment, so the list and the on-screen order stay as they were.
            instantiatedPanelSituations = instantiatedPanelSituations
                .OrderByDescending(isp => (SituationSeverity)Enum.Parse(typeof(SituationSeverity), panelSituations.Find(ps => ps.situationText == isp.name).severity))
                .ToList();

            //Put the items in the list in the same order.
            foreach (GameObject situationItem in instantiatedPanelSituations)
            {
                // Moving each item to the end in list order leaves the siblings under the parent
                // in the sorted order.
                situationItem.transform.SetAsLastSibling();
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that clears the selection of every policy and situation item on this category panel.
    /// </summary>
    public void ClearAllOverviewItemSelections()
    {
        try
        {
            // Policies and situations are cleared in one pass over both lists.
            foreach (GameObject overviewItem in instantiatedPanelPolicies.Concat(instantiatedPanelSituations))
            {
                overviewItem.GetComponent<TemplateOverviewItem>().ClearSelection();
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that shows the name and description of the selected policy or situation.
    /// </summary>
    public void SetDescription(string itemName, string itemDescription)
    {
        try
        {
            overviewItemName.text = itemName;
            overviewItemDescription.text = itemDescription;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    //Copy the template into its list and name it after the item, so it can be found by the item text.
    private GameObject InstantiateOverviewItem(GameObject template, string itemName, string itemDescription)
    {
        // Instantiate without a parent puts the copy at the scene root until it is parented below.
        GameObject overviewItem = Instantiate(template);

        // The copy becomes a sibling of the template, so it lands in the same list.
        overviewItem.transform.SetParent(template.transform.parent);
        // Switched on so the copy shows even when the template itself is kept hidden.
        overviewItem.SetActive(true);
        // SetParent keeps the world transform by default, which can leave a scale other than 1
        // under a scaled parent; this resets it.
        overviewItem.transform.localScale = new Vector3(1f, 1f, 1f);
        // This name is the key that OverviewPanel and SortInstantiatedSituations use to find the
        // item again.
        overviewItem.name = itemName;
        overviewItem.GetComponent<TextMeshProUGUI>().text = itemName;

        // The item keeps a reference to this panel and its own name and description.
        TemplateOverviewItem templateOverviewItem = overviewItem.GetComponent<TemplateOverviewItem>();
        templateOverviewItem.overviewCategoryPanel = this;
        templateOverviewItem.overviewItemName = itemName;
        templateOverviewItem.overviewItemDescription = itemDescription;

        return overviewItem;
    }
}
