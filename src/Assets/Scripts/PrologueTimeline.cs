/*
 * Keeps a prologue timeline of objects whose progress point is saved in the persisted settings.
 * Moving to an index saves that index and plays the object's Next animation. On start, every
 * object up to the saved index is shown at once through its Instant trigger.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PrologueTimeline : MonoBehaviour
{
    public int timelineIndex = 1;
    public List<GameObject> timelineObjects = new List<GameObject>();

    void Start()
    {
        if (PersistenceManager.instance.suzerainUserSettings[0].timelineIndex != -1)
        {
            timelineIndex = PersistenceManager.instance.suzerainUserSettings[0].timelineIndex;
            // The loop is inclusive: a saved index of 2 reactivates objects 0, 1 and 2, and empty
            // slots are skipped.
            for (var i = 0; i <= timelineIndex; i++)
            {
                if (timelineObjects[i] == null) continue;
                timelineObjects[i].SetActive(true);
                timelineObjects[i].GetComponent<Animator>().SetTrigger("Instant");
            }
        }
    }

    public void MovePrologueTimeline(string index) { MovePrologueTimelineToIndex(int.Parse(index)); } //the Dialogue System's SendMessage passes a string

    public void MovePrologueTimelineToIndex(int index)
    {
        // The index is saved before the null check, so an empty slot still advances the saved
        // position.
        PersistenceManager.instance.suzerainUserSettings[0].timelineIndex = index;
        PersistenceManager.instance.Save(PersistenceManager.instance.suzerainUserSettingsBasePath,
            PersistenceManager.instance.suzerainUserSettings);
        if (timelineObjects[index] == null)
        {
            return;
        }

        timelineObjects[index].SetActive(true);
        timelineObjects[index].GetComponent<Animator>().SetTrigger("Next");
    }
}
