using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

public class NewsPanel : MonoBehaviour
{
    /// <summary>
    /// This bool returns true if the panel is on screen.
    /// </summary>
    public bool isNewsPanelOn;

    /// <summary>
    /// This contains all of the news, enabled when their condition variable is true.
    /// </summary>
    public List<News> allNews = new List<News>();

    /// <summary>
    /// The template news item (with the children "NewsName", "NewsDate", "NewsSource" and "NewsDescription"), and its copies on the panel.
    /// </summary>
    public GameObject templateNewsItem;
    public List<GameObject> instantiatedNewsItems = new List<GameObject>();

    /// <summary>
    /// This is the notification pulse object that appears when news is added.
    /// </summary>
    public GameObject newsPanelNotificationPulse;

    public VariableManager variableManager;
    public ConversationLogUI conversationLogUI;

    private Animator animator;

    void Start()
    {
        try
        {
            // The loaded list replaces whatever list was set in the inspector.
            allNews = variableManager.LoadNews();
            animator = GetComponent<Animator>();
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that adds the news whose condition variable is true when the scene is loaded, without notifying.
    /// </summary>
    public void InitializeNewsPanel()
    {
        foreach (var news in allNews)
        {
            // News with no condition variable is never enabled.
            if (!string.IsNullOrEmpty(news.conditionVariable) && DialogueLua.GetVariable(news.conditionVariable).AsBool)
            {
                news.isEnabled = true;
                // isUserNotified is set before AddNews, so news already true on load shows no
                // notification pulse.
                news.isUserNotified = true;
                AddNews(news);
            }
            else
            {
                news.isEnabled = false;
            }
        }

        variableManager.SaveNews(allNews);
    }

    /// <summary>
    /// Method that adds the news whose condition variable has become true, and notifies the user.
    /// </summary>
    public void CheckForNews()
    {
        try
        {
            // StartCoroutine runs the check up to its first yield before returning. The coroutine
            // saves again once it has gone through all the news.
            StartCoroutine(WaitAndCheckForNews());
            variableManager.SaveNews(allNews);
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    IEnumerator WaitAndCheckForNews()
    {
        foreach (var news in allNews)
        {
            // Only news not yet enabled is checked, so each news item is added once.
            if (!news.isEnabled && !string.IsNullOrEmpty(news.conditionVariable))
                if (DialogueLua.GetVariable(news.conditionVariable).AsBool)
                {
                    AddNews(news);
                    news.isEnabled = true;
                    // At most one news item is added per frame.
                    yield return null;
                }
        }
        variableManager.SaveNews(allNews);
    }

    /// <summary>
    /// Method that brings the news panel on screen (news button).
    /// </summary>
    public void OpenNewsPanel()
    {
        try
        {
            // The guard keeps the Show trigger from being set again while the panel is already on
            // screen.
            if (!isNewsPanelOn)
            {
                animator.SetTrigger("Show");
                newsPanelNotificationPulse.SetActive(false);
                isNewsPanelOn = true;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that hides the news panel.
    /// </summary>
    public void CloseNewsPanel()
    {
        try
        {
            if (isNewsPanelOn)
            {
                animator.SetTrigger("Hide");
                isNewsPanelOn = false;
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    /// <summary>
    /// Method that turns the keywords of a newly enabled codex entry into links in the news already shown.
    /// </summary>
    public void UpdateAllNewsLinksAfterEnableCodexEntry(string[] keywords)
    {
        try
        {
            foreach (GameObject newsItem in instantiatedNewsItems)
            {
                TextMeshProUGUI newsDescription = newsItem.transform.Find("NewsDescription").GetComponent<TextMeshProUGUI>();

                //The codex panel notifies the user of an entry before it gets here, so the link has the read color.
                newsDescription.text = AddCodexLinks(newsDescription.text, keywords, true);
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    private void AddNews(News news)
    {
        try
        {
            GameObject newsItem = Instantiate(templateNewsItem);

            // SetParent keeps the world scale by default, so the scale is set back to 1 after the
            // copy is placed next to the template.
            newsItem.transform.SetParent(templateNewsItem.transform.parent);
            newsItem.SetActive(true);
            newsItem.transform.localScale = new Vector3(1f, 1f, 1f);
            newsItem.name = news.newsName;

            newsItem.transform.Find("NewsName").GetComponent<TextMeshProUGUI>().text = news.newsName;
            newsItem.transform.Find("NewsDate").GetComponent<TextMeshProUGUI>().text = news.newsDate;
            newsItem.transform.Find("NewsSource").GetComponent<TextMeshProUGUI>().text = news.newsSource;

            string newsDescription = news.newsDescription;
            // Every enabled entry links its longest matching keyword, in the order of the sorted
            // entries.
            foreach (var codexEntry in variableManager.allCodexEntriesSortedByKeyword)
            {
                if (codexEntry.isEnabled)
                    newsDescription = AddCodexLinks(newsDescription, codexEntry.keywords, codexEntry.isUserNotified);
            }
            newsItem.transform.Find("NewsDescription").GetComponent<TextMeshProUGUI>().text = newsDescription;

            instantiatedNewsItems.Add(newsItem);

            // The pulse is shown only the first time the user is told of this news.
            if (!news.isUserNotified)
            {
                ShowNotificationPulse();
                news.isUserNotified = true;
            }
        }
        catch (Exception e)
        {
            Log.Error($"Parameter: {news.newsName}");
            Log.Error(e.StackTrace);
        }
    }

    //Wrap the longest keyword found in the text in a link, colored by whether the user was notified of its codex entry.
    private string AddCodexLinks(string text, string[] keywords, bool isUserNotified)
    {
        // The method returns on the first matching keyword, so only the longest keyword of the
        // array that is found is wrapped, at every occurrence. Text already inside a tag is not
        // matched again.
        foreach (var kw in keywords.OrderByDescending(k => k.Length))
        {
            if (!string.IsNullOrEmpty(kw) && Regex.IsMatch(text, $@"\b(?<!>){Regex.Escape(kw)}(?!:)(?!<)\b"))
            {
                // The colors come from the conversation log, so news links and conversation links
                // look the same.
                var linkColor = isUserNotified ? conversationLogUI.linkReadColor : conversationLogUI.linkNormalColor;
                return Regex.Replace(text, $@"\b(?<!>){Regex.Escape(kw)}(?!:)(?!<)\b", $"<link><color=#{ColorUtility.ToHtmlStringRGB(linkColor)}>{kw}</color></link>");
            }
        }

        return text;
    }

    private void ShowNotificationPulse()
    {
        // No pulse is shown while the news panel is already open.
        if (!isNewsPanelOn)
        {
            newsPanelNotificationPulse.SetActive(true);
            newsPanelNotificationPulse.GetComponent<Animator>().SetTrigger("Pulsate");
        }
    }
}
