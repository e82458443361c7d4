/*
 * Popup for a timed task. It shows the task description and a countdown, and lets the player pay
 * diamonds to finish the task at once. Init must run before Start, which reads the task. Start
 * hides the HUD under the "TimedTaskPopup" key, and Close shows it again. The popup closes when
 * the player pays, presses close, or the countdown runs out.
 */
using System.Collections;
using com.calnero.core.objective;
using com.calnero.localization;
using com.calnero.managers.inventoryManager;
using DG.Tweening;
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.localization.ui;
using com.calnero.managers.exchangeManager;

public class TimedTaskPopup : BasePopup
{
    [Inject] private InventoryManager inventoryManager;
    [Inject] private ExtendedQuestManager extendedQuestManager;
    [Inject] private ExchangeManager exchangeManager;

    [SerializeField] private Button CloseButton;
    [SerializeField] private Button FinishNowButton;
    [SerializeField] private Text PriceText;
    [SerializeField] private TimeSpanUI TimeLeft;
    [SerializeField] private Text TaskDescriptionText;
    [SerializeField] private DOTweenAnimation CharacterImageAnimation;

    private ActiveTask _activeTask;
    private int _price;
    private bool _openTaskPopupOnClose;
    private double _duration;
    public void Init(ActiveTask activeTask, bool openTaskPopupOnClose = false)
    {
        _activeTask = activeTask;
        _openTaskPopupOnClose = openTaskPopupOnClose;
        // The price is set to 2000 for every task.
        _price = 2000;
    }

    // Use this for initialization
    void Start()
    {
        SingletonComponent<SceneResourceHolder>.Instance.Hud.Hide("TimedTaskPopup");
        TaskDescriptionText.text = SingletonComponent<LocalizationManager>.Instance.GetLocalizedString(_activeTask.TaskInfo.Description);
        // The remaining seconds come from server time and may have a fraction. A value of zero or
        // less skips the countdown loop and closes the popup at once.
        _duration = (extendedQuestManager.GetCountdownFinishTimeOfTask(_activeTask) - Timestamp.GetServerDateTime())
            .TotalSeconds;
        StartCoroutine(OnTimeTick());
        FinishNowButton.onClick.AddListener(OnFinishNowPressed);
        CloseButton.onClick.AddListener(OnClosePressed);
    }

    private void OnFinishNowPressed()
    {
        // With enough diamonds, the price is taken through a negative exchange, the task is
        // completed and the popup closes. Otherwise BankPopup opens and this popup stays open.
        var currentDiamondCount = inventoryManager.GetValue(ExchangeType.GameCurrency, ScoreType.Diamond);
        if (currentDiamondCount >= _price)
        {
            exchangeManager.SubmitExchange(new ExchangeData(ExchangeType.GameCurrency, (int)ScoreType.Diamond, -_price));
            extendedQuestManager.CompleteTask(_activeTask);
            Close();
        }
        else
        {
            PopupManager.Show<BankPopup>();
        }
    }

    private void OnClosePressed()
    {
        Close();
        // This reopens the tasks popup on its TasksTab only when Init asked for it.
        if (_openTaskPopupOnClose)
        {
            PopupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", "TasksTab"));
        }
    }

    private void OnTimeFinish()
    {
        Close();
    }

    /// <summary>
    /// The countdown drops by one second for each real second, whatever the time scale. For
    /// example, 2.5 shows 2.5, 1.5 and 0.5, then the loop ends at -0.5 and the popup closes.
    /// </summary>
    IEnumerator OnTimeTick()
    {
        while (_duration > 0)
        {
            TimeLeft.SetTimeSpan(System.TimeSpan.FromSeconds(_duration));
            yield return new WaitForSecondsRealtime(1);
            _duration--;
        }
        OnTimeFinish();
    }

    /// <summary>
    /// Closing hides the popup, plays the character animation in reverse and shows the HUD again.
    /// </summary>
    private void Close()
    {
        PopupManager.Hide<TimedTaskPopup>();
        CharacterImageAnimation.DOPlayBackwards();
        SingletonComponent<SceneResourceHolder>.Instance.Hud.Show("TimedTaskPopup");
    }
}
