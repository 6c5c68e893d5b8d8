/*
 * Loads every kind of game content through the PersistenceManager singleton when the scene starts
 * and keeps each kind in a public in-memory list that other components read and write. Load
 * methods either hand back a list or filter it by the current turn number from turnManager, and
 * Save methods write a list back through PersistenceManager to the matching base path. Start must
 * have run, and turnManager must be assigned, before the turn-filtered loads give meaningful
 * results. Every public method catches its own exceptions and logs them, so callers see null from
 * a failed load and nothing at all from a failed save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class VariableManager : MonoBehaviour
{
    #region tokenized actors data
    /// <summary>
    /// Holds every conversation loaded in Start; the turn and token lookups below filter this list.
    /// </summary>
    public List<Conversation> allConversations = new List<Conversation>();
    /// <summary>
    /// Filled only by LoadTurnConversations, so it reflects the turn number at the last call of
    /// that method.
    /// </summary>
    public List<Conversation> allTurnConversations = new List<Conversation>();
    public List<Conversation> allOnTurnStartConversations = new List<Conversation>();
    #endregion
    #region panel entries data
    public List<Report> allReports = new List<Report>();
    public List<CountryReport> allCountryReports = new List<CountryReport>();
    public List<CodexEntry> allCodexEntries = new List<CodexEntry>();
    /// <summary>
    /// Built only in Start, so it reflects the codex entries as loaded then, not later replacements
    /// made through SaveCodexEntries.
    /// </summary>
    public List<CodexEntry> allCodexEntriesSortedByKeyword = new List<CodexEntry>();
    public List<CityDetails> allCityDetails = new List<CityDetails>();
    public List<CountryDetails> allCountryDetails = new List<CountryDetails>();
    public List<Construction> allConstructions = new List<Construction>();
    public List<Policy> allPolicies = new List<Policy>();
    public List<Situation> allSituations = new List<Situation>();
    public List<Conversant> allConversants = new List<Conversant>();
    public List<News> allNews = new List<News>();
    public List<JournalEntry> allJournalEntries = new List<JournalEntry>();
    public List<Bill> allBills = new List<Bill>();
    /// <summary>
    /// Filled only by LoadTurnBills; allTurnDecisions below is likewise filled only by
    /// LoadTurnDecisions.
    /// </summary>
    public List<Bill> allTurnBills = new List<Bill>();
    public List<Decision> allDecisions = new List<Decision>();
    public List<Decision> allTurnDecisions = new List<Decision>();
    #endregion
    #region misc.
    /// <summary>
    /// Supplies turnNo for every turn-filtered lookup; if it is unassigned those lookups throw,
    /// log, and return null.
    /// </summary>
    public TurnManager turnManager;
    #endregion

    private void Start()
    {
        try
        {
            // The dialogue database is loaded before the typed lists; any exception skips every
            // later load, leaving those lists empty or at their earlier values.
            PersistenceManager.instance.LoadDialogueDatabase();
            allConversations = PersistenceManager.instance.Load<Conversation>(PersistenceManager.instance.conversationsBasePath);
            allReports = PersistenceManager.instance.Load<Report>(PersistenceManager.instance.reportsBasePath);
            allCountryReports = PersistenceManager.instance.Load<CountryReport>(PersistenceManager.instance.countryReportsBasePath);
            allCodexEntries = PersistenceManager.instance.Load<CodexEntry>(PersistenceManager.instance.codexEntriesBasePath);
            allCityDetails = PersistenceManager.instance.Load<CityDetails>(PersistenceManager.instance.cityDetailsBasePath);
            allCountryDetails = PersistenceManager.instance.Load<CountryDetails>(PersistenceManager.instance.countryDetailsBasePath);
            allConstructions = PersistenceManager.instance.Load<Construction>(PersistenceManager.instance.constructionsBasePath);
            allPolicies = PersistenceManager.instance.Load<Policy>(PersistenceManager.instance.policiesBasePath);
            allSituations = PersistenceManager.instance.Load<Situation>(PersistenceManager.instance.situationsBasePath);
            allConversants = PersistenceManager.instance.Load<Conversant>(PersistenceManager.instance.conversantsBasePath);
            allNews = PersistenceManager.instance.Load<News>(PersistenceManager.instance.newsBasePath);
            allJournalEntries = PersistenceManager.instance.Load<JournalEntry>(PersistenceManager.instance.journalEntriesBasePath);
            allBills = PersistenceManager.instance.Load<Bill>(PersistenceManager.instance.billsBasePath);
            allDecisions = PersistenceManager.instance.Load<Decision>(PersistenceManager.instance.decisionBasePath);
            // Runs last because it reads allCodexEntries, which must already be loaded.
            allCodexEntriesSortedByKeyword = SortCodexEntriesByKeywordLength(allCodexEntries);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// rolls and saves a variable from 1 to inputted int
    /// </summary>
    public void Roll(string variableName, int maxInt)
    {
        try
        {
            // The int overload of Range excludes its upper bound, so adding one makes maxInt
            // reachable: with maxInt 6 the result is 1 to 6 inclusive.
            int roll = UnityEngine.Random.Range(1, maxInt + 1);
            // Stores the roll in the Dialogue System's Lua variable table, where dialogue
            // conditions can read it by name.
            DialogueLua.SetVariable(variableName, roll);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    /// <summary>
    /// Builds a list of entries ordered so that entries owning longer keywords come first. All
    /// keywords are pooled, de-duplicated, and sorted longest first, with OrderByDescending keeping
    /// first-seen order on ties. Then, for each keyword in turn, every entry containing it is
    /// appended. An entry with several keywords therefore appears once per keyword: entries A with
    /// Empire and EU and B with Union give keywords Empire (6), Union (5), EU (2) and the result A,
    /// B, A. Empty input gives an empty list.
    /// </summary>
    public List<CodexEntry> SortCodexEntriesByKeywordLength(List<CodexEntry> codexEntriesToSort)
    {
        // Extract keywords from all CodexEntry objects and sort them by length in descending order
        List<string> sortedKeywords = new List<string>();
        List<CodexEntry> codexEntriesSortedTemp = new List<CodexEntry>();
        foreach (var codexEntry in codexEntriesToSort)
        {
            sortedKeywords.AddRange(codexEntry.keywords);
        }
        sortedKeywords = sortedKeywords.Distinct().OrderByDescending(k => k.Length).ToList();
        // reorder CodexEntries from the order in which their keywords are sorted by length
        foreach (string keyword in sortedKeywords)
        {
            foreach (var codexEntry in codexEntriesToSort)
            {
                // Comparison is exact and case-sensitive.
                if (codexEntry.keywords.Any(cek => cek == keyword))
                {
                    codexEntriesSortedTemp.Add(codexEntry);
                }
            }
        }
        return codexEntriesSortedTemp;
    }
    public List<Conversation> LoadTurnConversations()
    {
        try
        {
            // The filtered list is cached in allTurnConversations as well as returned, so the
            // caller and the field share the same list.
            allTurnConversations = allConversations.Where(r => r.turnNo == turnManager.turnNo).ToList();
            return allTurnConversations;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public List<Conversation> LoadOnTurnStartConversations()
    {
        try
        {
            // Narrows the current turn's conversations to those flagged to run at turn start.
            allOnTurnStartConversations = allConversations.Where(r => r.turnNo == turnManager.turnNo && r.isOnStart).ToList();
            return allOnTurnStartConversations;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public List<Conversation> LoadTokenConversations(string tokenName)
    {
        try
        {
            // Unlike the turn lookup, this result is not cached in a field and is a new list on
            // each call.
            List<Conversation> tokenConversations = allConversations.Where(r => r.turnNo == turnManager.turnNo && r.tokenName == tokenName).ToList();
            return tokenConversations;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveConversations()
    {
        try
        {
            // Saves the live list, so changes must be made to allConversations itself, not to a
            // filtered copy from the lookups above.
            PersistenceManager.instance.Save<Conversation>(PersistenceManager.instance.conversationsBasePath, allConversations);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<CodexEntry> LoadCodexEntries()
    {
        try
        {
            // Returns the live list, not a copy, so a caller's changes alter the manager's data
            // directly.
            return allCodexEntries;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveCodexEntries(List<CodexEntry> codexEntriesList)
    {
        try
        {
            // The passed list replaces the field before saving; the same reference is kept, so
            // later changes by the caller are seen here too.
            allCodexEntries = codexEntriesList;
            PersistenceManager.instance.Save(PersistenceManager.instance.codexEntriesBasePath, allCodexEntries);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<News> LoadNews()
    {
        try
        {
            // ToList returns a new list, so adding or removing items on the result does not change
            // allNews until SaveNews is called.
            return allNews.ToList();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveNews(List<News> newsList)
    {
        try
        {
            allNews = newsList;
            PersistenceManager.instance.Save(PersistenceManager.instance.newsBasePath, allNews);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<JournalEntry> LoadJournalEntries()
    {
        try
        {
            // Returns the live list; callers share it with the manager.
            return allJournalEntries;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveJournalEntries(List<JournalEntry> journalEntriesList)
    {
        try
        {
            allJournalEntries = journalEntriesList;
            PersistenceManager.instance.Save(PersistenceManager.instance.journalEntriesBasePath, allJournalEntries);
        }
        catch (Exception e)
        {

            Log.Error(e.StackTrace);
        }
    }
    public List<CityDetails> LoadCityDetails(string cityName)
    {
        try
        {
            // Matches on header equal to the name; an unknown name gives an empty list, not null.
            List<CityDetails> cityDetailsList = allCityDetails.Where(r => r.header == cityName).ToList();
            return cityDetailsList;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveCityDetails()
    {
        try
        {
            // Saves allCityDetails as it stands, so edits must be made to the entries in that
            // list.
            PersistenceManager.instance.Save<CityDetails>(PersistenceManager.instance.cityDetailsBasePath, allCityDetails);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<CountryDetails> LoadCountryDetails(string countryName)
    {
        try
        {
            // Same exact header match as the city lookup; unknown names give an empty list.
            List<CountryDetails> countryDetailsList = allCountryDetails.Where(r => r.header == countryName).ToList();
            return countryDetailsList;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveCountryDetails()
    {
        try
        {
            PersistenceManager.instance.Save<CountryDetails>(PersistenceManager.instance.countryDetailsBasePath, allCountryDetails);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<Report> LoadReports()
    {
        try
        {
            // Returns a new list; SaveReports saves allReports, not this copy, so changes to the
            // copy's membership are not saved.
            return allReports.ToList();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveReports()
    {
        try
        {
            PersistenceManager.instance.Save(PersistenceManager.instance.reportsBasePath, allReports);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<CountryReport> LoadCountryReports()
    {
        try
        {
            // Returns a new list; SaveCountryReports saves only allCountryReports.
            return allCountryReports.ToList();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveCountryReports()
    {
        try
        {
            PersistenceManager.instance.Save(PersistenceManager.instance.countryReportsBasePath, allCountryReports);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<Construction> LoadConstructions()
    {
        try
        {
            // Returns the live list, which SaveConstructions can later replace with a different
            // list.
            return allConstructions;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveConstructions(List<Construction> constructions)
    {
        try
        {
            allConstructions = constructions;
            PersistenceManager.instance.Save(PersistenceManager.instance.constructionsBasePath, allConstructions);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<Policy> LoadPolicies()
    {
        try
        {
            // Returns the live list shared with the manager.
            return allPolicies;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SavePolicies(List<Policy> policies)
    {
        try
        {
            // The caller's list becomes the stored list before it is written out.
            allPolicies = policies;
            PersistenceManager.instance.Save(PersistenceManager.instance.policiesBasePath, allPolicies);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<Situation> LoadSituations()
    {
        try
        {
            // Returns the live list shared with the manager.
            return allSituations;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveSituations(List<Situation> situations)
    {
        try
        {
            allSituations = situations;
            PersistenceManager.instance.Save(PersistenceManager.instance.situationsBasePath, allSituations);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<Conversant> LoadConversants()
    {
        try
        {
            // Returns the live list shared with the manager.
            return allConversants;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveConversants(List<Conversant> conversants)
    {
        try
        {
            allConversants = conversants;
            PersistenceManager.instance.Save(PersistenceManager.instance.conversantsBasePath, allConversants);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<Bill> LoadTurnBills()
    {
        try
        {
            // Caches the current turn's bills in allTurnBills and returns that same list.
            allTurnBills = allBills.Where(r => r.turnNo == turnManager.turnNo).ToList();
            return allTurnBills;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public List<Bill> LoadTokenBills(string tokenName)
    {
        try
        {
            // Matches bills of the current turn belonging to the named token; a new list is built
            // on each call.
            List<Bill> tokenBills = allBills.Where(b => b.turnNo == turnManager.turnNo && b.tokenName == tokenName).ToList();
            return tokenBills;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveBills()
    {
        try
        {
            // Writes all bills, not just the current turn's subset.
            PersistenceManager.instance.Save<Bill>(PersistenceManager.instance.billsBasePath, allBills);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
    public List<Decision> LoadTurnDecisions()
    {
        try
        {
            // Caches the current turn's decisions in allTurnDecisions and returns that same list.
            allTurnDecisions = allDecisions.Where(r => r.turnNo == turnManager.turnNo).ToList();
            return allTurnDecisions;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public List<Decision> LoadTokenDecisions(string tokenName)
    {
        try
        {
            // Same turn and token filter as LoadTokenBills, applied to decisions.
            List<Decision> tokenDecisions = allDecisions.Where(d => d.turnNo == turnManager.turnNo && d.tokenName == tokenName).ToList();
            return tokenDecisions;
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
            return null;
        }
    }
    public void SaveDecisions()
    {
        try
        {
            // Writes all decisions, not just the current turn's subset.
            PersistenceManager.instance.Save<Decision>(PersistenceManager.instance.decisionBasePath, allDecisions);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }
}
