using UnityEngine;
using UnityEngine.UI;

/// <summary>Tells the player the lives are full; OK closes it.</summary>
public class LifeFullPopup : BasePopup
{
    [SerializeField] private Button OkButton;

    private void Start()
    {
        OkButton.onClick.AddListener(Close);
    }
}
