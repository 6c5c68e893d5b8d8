/*
 * Plain data records for game state: user settings holding turn, timeline and dialogue position,
 * conversations, city and country reports, codex, news, journal, policy and situation entries,
 * constructions, and bills and decisions whose outcomes are lists of named boolean and integer
 * variables. None of the types has methods or shared state. Each exposes public fields and is
 * marked [System.Serializable], which lets Unity serialize it, including nested ones such as Bill
 * and Decision holding lists of the variable records.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;

[System.Serializable]
public class SuzerainUserSettings
{
    public string currentSuzerainVersion;
    public bool isDatabaseForceUpdatedForCurrentVersion;
    public bool isSaveGameForceDeletedForCurrentVersion;
    public int turnNo;
    public int timelineIndex;
    public int currentDialogueEntryId;
    public string currentBackgroundImage;
    public bool isPromisesPanelCompleted;
    public string playerNotepadNotes;

    /// <summary>
    /// The state fields below are plain strings, so their inner structure is set by whatever writes
    /// them, not by this type.
    /// </summary>
    public string budgetState;
    public string reformistConstitutionState;
    public string dictatorConstitutionState;
    public string autocratConstitutionState;
    public string presidentialPowersState;
    public string privatisationNationalisationState;

    /// <summary>
    /// HideInInspector only hides the field from the Inspector; Unity still serializes it with the
    /// rest of the settings.
    /// </summary>
    [HideInInspector] public string savedGameVariables;
}

[System.Serializable]
public class Conversation
{
    public int turnNo;
    /// <summary>
    /// The initializer makes a newly constructed Conversation enabled, unlike Report, Bill and the
    /// other records, whose isEnabled starts false as the C# default.
    /// </summary>
    public bool isEnabled = true;
    public bool isConversationDone;
    public string tokenName;
    public string conversationName;
    public string conversationType;
    public bool isOnStart;
    public string conversationGroupName;
    public bool isConversationOptional;
    public string conversationTitle;
    public string conversationSubtitle;
    public string gameConditionToEvaluate;
}

[System.Serializable]
public class Report
{
    public string conditionVariable;
    public string cityName;
    public string reportName;
    public string reportText;
    public int turnNo;
    public bool isEnabled;
    public bool isUserNotified;
    public bool isReportDone;
}

/// <summary>
/// Same shape as Report, with countryName in place of cityName.
/// </summary>
[System.Serializable]
public class CountryReport
{
    public string conditionVariable;
    public string countryName;
    public string reportName;
    public string reportText;
    public int turnNo;
    public bool isEnabled;
    public bool isUserNotified;
    public bool isReportDone;
}

[System.Serializable]
public class CityDetails
{
    public string header;
    public string subheader;
    public string description;

    public string population;
    public string populationRank;

    public string gdp;
    public string gdpRank;

    public string metroArea;
    public string elevation;
}

[System.Serializable]
public class CountryDetails
{
    public string header;
    public string displayName;
    public string motto;
    public string description;
    public string population;
    public string gdp;
    public string capital;
    public string area;
    public string president;
    public string language;
    public string government;
    public string relationship;
}

[System.Serializable]
public class JournalEntry
{
    public string conditionVariable;
    public bool isEnabled;
    public int turnNo;
    public string journalEntryDescription;
    public bool isUserNotified;
}

[System.Serializable]
public class News
{
    public string conditionVariable;
    public bool isEnabled;
    public bool isUserNotified;
    public int turnNo;
    public string newsName;
    public string newsDescription;
    public string newsDate;
    public string newsSource;
    public bool itemRead;
}

[System.Serializable]
public class CodexEntry
{
    public string conditionVariable;
    public string categoryName;
    public string topicName;
    public string title;
    public string description;
    public bool isUserNotified;
    public bool isEnabled;
    /// <summary>
    /// Array field that is null on a newly constructed entry until it is assigned.
    /// </summary>
    public string[] keywords;
    public string codexImageName;
}

[System.Serializable]
public class Construction
{
    public string cityName;
    public string constructionName;
    public bool isConstructionInProgress;
    /// <summary>
    /// The scale of this float, whether fraction or percent, is not fixed by this type.
    /// </summary>
    public float constructionProgress;
}


[System.Serializable]
public class Policy
{
    public string category;
    public string policyText;
    public string policyTooltip;
    public string conditionVariable;
    public bool isEnabled;
    public bool isUserNotified;
}

[System.Serializable]
public class Situation
{
    public string category;
    public string situationText;
    public string situationTooltip;
    public string severity;
    public string conditionVariable;
    public bool isEnabled;
    public bool isUserNotified;
}

[System.Serializable]
public class Conversant
{
    public string conversantImage;
    public string conversantName;
    public string conversantTitle;
}

[System.Serializable]
public class SuzerainVersion
{
    public string version;
    public bool forceDatabaseUpdate;
    public bool forceDeleteSaveGame;
}

[System.Serializable]
public class SuzerainBuildConfiguration
{
    /// <summary>
    /// Build mode is a free-form string; this type places no limit on its values.
    /// </summary>
    public string mode;
    public bool isSteamEnabled;
}

[System.Serializable]
public class Bill
{
    public int turnNo;
    public bool isBillDone;
    public string tokenName;
    public string billName;
    public string billDescription;
    /// <summary>
    /// Signing and vetoing each carry their own boolean and integer variable lists, four lists per
    /// bill; all are null on a newly constructed Bill until assigned.
    /// </summary>
    public System.Collections.Generic.List<DialogueBooleanVariable> signBooleanVariables;
    public System.Collections.Generic.List<DialogueBooleanVariable> vetoBooleanVariables;
    public System.Collections.Generic.List<DialogueIntegerVariable> signIntegerVariables;
    public System.Collections.Generic.List<DialogueIntegerVariable> vetoIntegerVariables;
    public bool isEnabled;
    public string billGroupName;
    public bool isBillOptional;
    public string hubBillName;
    public string hubBillDescription;
    public string variableToSetOnBillCompletion;
}

[System.Serializable]
public class Decision
{
    public int turnNo;
    public bool isDecisionDone;
    public string tokenName;
    public string decisionName;
    public string decisionDescription;
    public bool isEnabled;
    public string decisionGroupName;
    public bool isDecisionOptional;
    public string hubDecisionName;
    public string hubDecisionDescription;
    public string variableToSetOnDecisionCompletion;
    /// <summary>
    /// Each option carries its own condition variable, text and variable lists, so one decision can
    /// hold several distinct outcomes.
    /// </summary>
    public System.Collections.Generic.List<DecisionOptionDetails> decisionOptionDetails;
}

[System.Serializable]
public class DecisionOptionDetails
{
    public string decisionOptionConditionVariable;
    public string decisionOptionText;
    public System.Collections.Generic.List<DialogueBooleanVariable> decisionOptionBooleanVariables;
    public System.Collections.Generic.List<DialogueIntegerVariable> decisionOptionIntegerVariables;
}

[System.Serializable]
public class DialogueBooleanVariable
{
    public string variableName;
    public bool variableValue;
}

[System.Serializable]
public class DialogueIntegerVariable
{
    public string variableName;
    /// <summary>
    /// Integer variables keep their value as a string, so a value such as "5" must be parsed before
    /// it can be used as a number.
    /// </summary>
    public string variableValue;
}
