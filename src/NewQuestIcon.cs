/*
 * Shows a new-quest badge while the quest manager reports any new quest ids. Start sets the
 * initial state and then subscribes for refreshes, and OnDestroy unsubscribes.
 */
using com.calnero.quests;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class NewQuestIcon : MonoBehaviour, IQuestSubscriber
{

    public Image image;

    private void Start()
    {
        QuestRefreshed(null);
        Subscribe();
    }

    private void OnDestroy()
    {
        CancelSubscription();
    }

    public void CancelSubscription()
    {
        SingletonComponent<QuestManager>.Instance.RemoveDelegate(this);
    }

    /// <summary>
    /// The quest argument is ignored, which lets Start pass null. The badge depends only on whether
    /// any new ids exist.
    /// </summary>
    public void QuestRefreshed(ActiveQuest quest)
    {
        if (SingletonComponent<QuestManager>.Instance.GetNewQuestIds().Count > 0)
        {
            image.gameObject.SetActive(true);
        }
        else
        {
            image.gameObject.SetActive(false);
        }
    }

    public void Subscribe()
    {
        SingletonComponent<QuestManager>.Instance.AddDelegate(this);
    }
}
