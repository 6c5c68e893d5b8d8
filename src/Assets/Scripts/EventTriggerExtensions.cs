using UnityEngine.Events;
using UnityEngine.EventSystems;

public static class EventTriggerExtensions
{
    /// <summary>
    /// Adds a listener for the given event (e.g. PointerEnter) to an EventTrigger made in code
    /// </summary>
    public static void AddListener(this EventTrigger trigger, EventTriggerType eventType, UnityAction<BaseEventData> listener)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = eventType };
        entry.callback.AddListener(listener);
        trigger.triggers.Add(entry);
    }
}
