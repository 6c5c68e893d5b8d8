using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows queued title and text pairs one at a time, each with a show trigger, a sound, a hold time
/// and a hide trigger.
/// </summary>
public class NotificationPanel : MonoBehaviour
{
    /// <summary>
    /// These are the title and text of the notification on screen.
    /// </summary>
    public TextMeshProUGUI notificationTitle, notificationText;

    /// <summary>
    /// How long a notification stays on screen, and how long its hide animation takes.
    /// </summary>
    public float notificationTime = 3f;
    public float animationTime = 0.5f;

    /// <summary>
    /// Plays the notification sound when a notification appears.
    /// </summary>
    public SoundEffectManager soundEffectManager;

    //Notifications that arrive while another one is on screen wait here in order.
    private Queue<(string title, string text)> notifications = new Queue<(string title, string text)>();
    /// <summary>
    /// True while ShowQueuedNotifications is draining the queue, so ShowNotification starts at most
    /// one coroutine at a time.
    /// </summary>
    private bool isNotificationOn;
    private Animator animator;

    void Start()
    {
        animator = GetComponent<Animator>();
    }

    /// <summary>
    /// Method that shows a notification with a title (e.g. "Codex Entry Added") and a text (e.g. the entry title).
    /// </summary>
    public void ShowNotification(string title, string text)
    {
        try
        {
            notifications.Enqueue((title, text));

            // Later calls only enqueue, and the running loop picks their entries up before it
            // finishes.
            if (!isNotificationOn)
            {
                isNotificationOn = true;
                StartCoroutine(ShowQueuedNotifications());
            }
        }
        catch (Exception e)
        {
            Log.Error(e.StackTrace);
        }
    }

    //Show the waiting notifications one after the other.
    IEnumerator ShowQueuedNotifications()
    {
        while (notifications.Count > 0)
        {
            var notification = notifications.Dequeue();
            // A failure here is logged, and the entry still holds the screen for its full time.
            try
            {
                notificationTitle.text = notification.title;
                notificationText.text = notification.text;
                animator.SetTrigger("Show");
                soundEffectManager.PlayNotificationSound();
            }
            catch (Exception e)
            {
                Log.Error(e.StackTrace);
            }

            // Each entry takes notificationTime plus animationTime. With the defaults that is 3 +
            // 0.5 = 3.5 seconds, so three queued entries take 10.5 seconds.
            yield return new WaitForSeconds(notificationTime);
            try
            {
                animator.SetTrigger("Hide");
            }
            catch (Exception e)
            {
                Log.Error(e.StackTrace);
            }

            yield return new WaitForSeconds(animationTime);
        }

        // Cleared only once the queue is empty, so an entry enqueued during the final hide wait is
        // still shown by this same loop.
        isNotificationOn = false;
    }
}
