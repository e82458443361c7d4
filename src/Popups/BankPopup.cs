using UnityEngine;
using UnityEngine.UI;

/// <summary>The diamond shop. Nothing is sold here: no store billing answers, so it only shows and closes.</summary>
public class BankPopup : BasePopup
{
    [SerializeField] private Button CloseButton;

    private void Start()
    {
        CloseButton.onClick.AddListener(Close);
    }
}
