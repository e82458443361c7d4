/*
 * Shows the icon for a quest, plays an exit animation after an idle delay, then destroys itself.
 * Init must be called before Start, because Start reads the quest to build the icon name.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.calnero.quests;
using com.calnero.sounds;
using com.calnero.localization.ui;

public class TaskIntroduceItem : MonoBehaviour
{
    [SerializeField] private SpriteCollection TaskIconCollection;
    [SerializeField] private float IdleTime = 2;
    [SerializeField] private Image TaskIcon;
    [SerializeField] private Animator Animator;
    [SerializeField, Tooltip("Duration of exit animation")] private float ExitTime = .35f;

    private ActiveQuest _activeQuest;
    private SoundManager _soundManager;

    public void Init(ActiveQuest activeQuest, SoundManager soundManager)
    {
        _activeQuest = activeQuest;
        _soundManager = soundManager;
    }

    private void Start()
    {
        // The sprite name is "task_" followed by the quest Id; for example, Id 7 looks up
        // "task_7".
        TaskIcon.sprite = TaskIconCollection.GetSprite("task_" + _activeQuest.Id);
        StartCoroutine(WaitAndDestroy());
    }

    /// <summary>
    /// With the defaults the object lives 2 + 0.35 = 2.35 seconds after Start.
    /// </summary>
    private IEnumerator WaitAndDestroy()
    {
        yield return new WaitForSeconds(IdleTime); 
        Animator.Play("TaskIntroducePopup_Exit2");
        yield return new WaitForSeconds(ExitTime);
        Destroy(this.gameObject);
    }
}
