/*
 * Builds the cookbook list and switches between it and a food tip. Start makes one item per food
 * in Order, passing whether it is unlocked, and keeps the items in _items. If the tasks popup data
 * names a food to unlock, that item is told to play its unlock sequence. Clicking an unlocked item
 * calls OnFoodClick, which shows the tip and hides the list; going back or disabling the tab
 * restores the list.
 */
using System.Collections.Generic;
using System.Linq;

using DG.Tweening;

using FluxCore;

using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CookbookTab : BaseTab
{
    [Inject]
    private PopupManager popupManager;

    [Inject]
    private FoodManager foodManager;

    [SerializeField]
    private CookbookItem CookbookItemPrefab;

    [SerializeField]
    private ScrollRect ScrollRect;

    [SerializeField]
    private ScrollRectEnsureVisible ScrollRectEnsureVisible;

    [SerializeField]
    private TasksPopup TasksPopup;

    [SerializeField]
    private CookbookTip CookbookTip;

    private List<CookbookItem> _items = new List<CookbookItem>();

    private void Start()
    {
        // Shows the list and hides the tip before any item is made, whatever state the scene was
        // saved in.
        OnBackClick();
        var foods = foodManager.GetFoods().OrderBy(f => f.Order);
        foreach(var food in foods)
        {
            var cookbookItem = Instantiate(CookbookItemPrefab, ScrollRect.content, false);
            cookbookItem.Init(food, foodManager.IsUnlocked(food.Id), ScrollRectEnsureVisible, TasksPopup, foodManager, this);
            _items.Add(cookbookItem);
        }
        
	    TasksPopupData _data = TasksPopup.Data as TasksPopupData;
	    if(!string.IsNullOrEmpty(_data.UnlockFood))
	        _items.Find(item => item.Data.Id == _data.UnlockFood).PlayUnlockAnimation();
    }

    public override void OnOpenedByTabClick()
    {
        base.OnOpenedByTabClick();
        SingletonComponent<LogManager>.Instance.logAction(200211, 0);
    }

    public void OnFoodClick(FoodInfo data)
    {
        CookbookTip.SetFoodData(data);
        CookbookTip.gameObject.SetActive(true);
        ScrollRect.gameObject.SetActive(false);
    }

    public void OnBackClick()
    {
        ScrollRect.gameObject.SetActive(true);
        CookbookTip.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        OnBackClick();
    }
}
