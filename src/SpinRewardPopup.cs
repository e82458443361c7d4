/*
 * Shows a won spin package. Init must set the package before Start, which hides characters under
 * this popup's name and shows the package's image and text. A click anywhere on the popup submits
 * each reward to the exchange manager and hides the popup, and OnClose shows the characters again.
 */
using com.calnero.managers.exchangeManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

public class SpinRewardPopup : BasePopup , IPointerClickHandler
{
    [Inject]
    private ExchangeManager _exchangeManager;

    [Inject]
    private CharacterManager _characterManager;

    [SerializeField]
    private Image Image;

    [SerializeField]
    private Text Text;

    private SpinPackage _package;

    public void Init(SpinPackage package)
    {
        _package = package;
    }

    private void Start()
    {
        _characterManager.HideCharacters(nameof(SpinRewardPopup));

        Image.sprite = _package.Sprite;
        Text.text = _package.Text;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        _package.Rewards.ForEach(reward => _exchangeManager.SubmitExchange(reward));

        PopupManager.Hide<SpinRewardPopup>();
    }

    public override void OnClose()
    {
        base.OnClose();
        _characterManager.ShowCharacters(nameof(SpinRewardPopup));
    }
}
