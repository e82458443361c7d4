/*
 * Shows one food in the cookbook and plays its unlock sequence. CookbookTab calls Init, and may
 * call PlayUnlockAnimation before the item's Start runs; Start then either starts the unlock
 * sequence or sets the unlocked pose. The sequence blocks the tasks popup and spawns a
 * FoodUnlockAnimation on the popup canvas. On its callback, the sequence centers this item in the
 * scroll view, resumes the animator and closes the popup two seconds later.
 */
using DG.Tweening;

using com.calnero.localization.ui;

using FluxCore;
using FluxCore.Social;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class CookbookItem : MonoBehaviour
{
    [SerializeField]
    private FoodUnlockAnimation FoodUnlockAnimationPrefab;

    [SerializeField]
    private Animator Animator;

    [SerializeField]
    private GameObject NameArea;

    [SerializeField]
    private LocalizedLabelUI LocalizedLabel;

    [SerializeField]
    private Image FoodImage;

    [SerializeField]
    private Image LockedFoodImage;

    [SerializeField]
    private Button Button;

    private ScrollRectEnsureVisible _scrollRectEnsureVisible;
    private TasksPopup _tasksPopup;
    private FoodManager _foodManager;
    /// <summary>
    /// Set by PlayUnlockAnimation and read in Start, so the sequence waits until the item has
    /// started.
    /// </summary>
    private bool _playAnimationWhenReady;
    private CookbookTab _cookbookTab;
    private bool _started;

    public FoodInfo Data { get; private set; }
    public bool Unlocked { get; private set; }

    public void Init(FoodInfo data, bool isUnlocked, ScrollRectEnsureVisible scrollRectEnsureVisible, TasksPopup tasksPopup, FoodManager foodManager, CookbookTab cookbookTab)
    {
        Data = data;
        Unlocked = isUnlocked;
        _scrollRectEnsureVisible = scrollRectEnsureVisible;
        _tasksPopup = tasksPopup;
        _foodManager = foodManager;
        _cookbookTab = cookbookTab;
        LocalizedLabel.localizationKey = Data.Name;

        name = "CookbookItem " + Data.Name;
        FoodImage.sprite = SingletonComponent<FoodManager>.Instance.GetSpriteOfFood(Data);
        LockedFoodImage.sprite = SingletonComponent<FoodManager>.Instance.GetLockedSpriteOfFood(Data);
        Button.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Reapplies the unlocked pose each time the item is enabled again after Start; before Start,
    /// or while an unlock is pending, Start handles it.
    /// </summary>
    private void OnEnable()
    {
        if(_started && !_playAnimationWhenReady && Unlocked)
        {
            Animator.Play("Cookbook_Item_Unlocked");
        }
    }

    private void Start()
    {
        if(_playAnimationWhenReady)
        {
            DoPlayUnlockAnimation();
        }
        else if(Unlocked)
        {
            Animator.Play("Cookbook_Item_Unlocked");
        }

        _started = true;
    }

    private void OnClick()
    {
        if(Unlocked)
            _cookbookTab.OnFoodClick(Data);
    }

    public void PlayUnlockAnimation()
    {
        _playAnimationWhenReady = true;
    }

    public void DoPlayUnlockAnimation()
    {
        _tasksPopup.SetInteraction(false);

        Unlocked = true;

        // Speed zero holds the unlock clip still until the flying picture has arrived and the item
        // is centered.
        Animator.speed = 0f;
        Animator.Play("Cookbook_Item_Animation");

        var foodUnlockAnimation = Instantiate(FoodUnlockAnimationPrefab, _tasksPopup.PopupManager.DefaultCanvas, false);
        foodUnlockAnimation.Init(Data, transform as RectTransform, () => 
        {
	        _scrollRectEnsureVisible.CenterOnItem(transform as RectTransform, float.Epsilon).OnComplete(() =>
	        {
		        Animator.speed = 1f;
		        // The scale tween is used as a two-second delay before the popup closes.
		        transform.DOScale(Vector3.one, 2f).OnComplete(() => 
		        {
			        _tasksPopup.Close();
		        });
	        });
        });
    }
}
