/*
 * Fills a cookbook food page from a FoodInfo. The title and description are set as localization
 * keys and the picture comes from the injected FoodManager. Each tip becomes one CookbookTipItem
 * clone under TipsParent, and back is wired once in Awake to the owning CookbookTab.
 */
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>A food's page in the cookbook: title, picture, description and one item per tip; back returns to the list.</summary>
public class CookbookTip : MonoBehaviour
{
    [Inject] private FoodManager _foodManager;

    [SerializeField] private CookbookTab CookbookTab;
    [SerializeField] private LocalizedLabelUI TitleLabel;
    [SerializeField] private LocalizedLabelUI DescriptionLabel;
    [SerializeField] private Image FoodImage;
    [SerializeField] private Transform TipsParent;
    [SerializeField] private CookbookTipItem TipItemPrefab;
    [SerializeField] private Button BackButton;

    private void Awake()
    {
        BackButton.onClick.AddListener(CookbookTab.OnBackClick);
    }

    public void SetFoodData(FoodInfo food)
    {
        TitleLabel.SetLocalizationTextKey(food.Title);
        DescriptionLabel.SetLocalizationTextKey(food.Description);
        FoodImage.sprite = _foodManager.GetSpriteOfFood(food);
        // Clears the tip items of the previously shown food first, so tips never pile up across
        // calls.
        for (int i = TipsParent.childCount - 1; i >= 0; i--)
            Destroy(TipsParent.GetChild(i).gameObject);
        // A food without tips leaves the list empty after the clear.
        if (food.Tips == null) return;
        foreach (var tip in food.Tips)
            Instantiate(TipItemPrefab, TipsParent, false).SetKey(tip);
    }
}
