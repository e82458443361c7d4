/*
 * Hosts four tabs and shows one at a time. Awake turns whatever data the popup got into a
 * TasksPopupData, wires each tab button, and opens the tab whose class name matches TabName. Start
 * plays the enter animation and sets EnterAnimationFinished after a fixed wait. SetInteraction
 * locks the buttons and forwards the flag to every tab.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The tasks, cookbook, contacts and inbox tabs; opens on the tab its data names.</summary>
public class TasksPopup : BasePopup
{
    [SerializeField] private TasksTab TasksTab;
    [SerializeField] private CookbookTab CookbookTab;
    [SerializeField] private ContactsTab ContactsTab;
    [SerializeField] private InboxTab InboxTab;
    [SerializeField] private Button TasksTabButton;
    [SerializeField] private Button CookbookTabButton;
    [SerializeField] private Button ContactsTabButton;
    [SerializeField] private Button InboxTabButton;
    [SerializeField] private Button CloseButton;
    [SerializeField] private Animator Animator;
    [SerializeField] private float EnterAnimationTime = .35f;

    private BaseTab[] _tabs;
    private Button[] _buttons;

    public bool EnterAnimationFinished { get; private set; }

    private void Awake()
    {
        // Shown by name only (no TasksPopupData): the tab comes from the first quick parameter.
        if (!(Data is TasksPopupData))
        {
            // For example, showing it by name with Quick = ["CookbookTab"] opens the cookbook,
            // while no data or an empty Quick gives the tasks tab.
            var tab = Data != null && Data.Quick.Count > 0 ? Data.Quick[0].ToString() : nameof(TasksTab);
            // Callback and Parent are carried over, so replacing the data keeps the close
            // callback.
            Data = new TasksPopupData(Data?.Name ?? nameof(TasksPopup), tab) { Callback = Data?.Callback, Parent = Data?.Parent };
        }

        _tabs = new BaseTab[] { TasksTab, CookbookTab, ContactsTab, InboxTab };
        _buttons = new[] { TasksTabButton, CookbookTabButton, ContactsTabButton, InboxTabButton };
        for (int i = 0; i < _tabs.Length; i++)
        {
            // This local is needed because capturing i would leave every button holding the final
            // index, which is past the array end.
            var tab = _tabs[i];
            _buttons[i].onClick.AddListener(() =>
            {
                OpenTab(tab);
                tab.OnOpenedByTabClick();
            });
        }
        CloseButton.onClick.AddListener(Close);

        var tabName = ((TasksPopupData)Data).TabName;
        // An unknown tab name falls back to the tasks tab, so at least one tab is always visible.
        OpenTab(_tabs.FirstOrDefault(t => t.GetType().Name == tabName) ?? TasksTab);
    }

    private IEnumerator Start()
    {
        Animator.Play("TasksPopup_Enter");
        // The flag follows a fixed wait, so EnterAnimationTime must match the clip's length.
        yield return new WaitForSeconds(EnterAnimationTime);
        EnterAnimationFinished = true;
    }

    private void OpenTab(BaseTab open)
    {
        foreach (var tab in _tabs) tab.gameObject.SetActive(tab == open);
    }

    /// <summary>Locks or unlocks the tab buttons, the close button and the tabs.</summary>
    public void SetInteraction(bool value)
    {
        foreach (var button in _buttons) button.interactable = value;
        CloseButton.interactable = value;
        foreach (var tab in _tabs) tab.SetInteraction(value);
    }
}
