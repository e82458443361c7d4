/*
 * When the update button is pressed, logs an analytics action and then opens the store link
 * through StoreHelper.
 */
using FluxCore;
using UnityEngine;
using UnityEngine.UI;

public class VersionUpdatePopup : MonoBehaviour
{
    [SerializeField] protected Button UpdateButton;

    protected void Start()
    {
        UpdateButton.onClick.AddListener(OnUpdateClicked);
    }

    private void OnUpdateClicked()
    {
        // 10150_Hud_UpdateRequestPopup
        SingletonComponent<LogManager>.Instance.logAction(10150);
        StoreHelper.OpenStoreLink();
    }
}
