using UnityEngine;

/// <summary>A popup shown by PopupManager, which sets Data and PopupManager before it wakes.</summary>
public class BasePopup : MonoBehaviour
{
    public PopupData Data { get; set; }
    public PopupManager PopupManager { get; set; }

    /// <summary>Called by PopupManager just before the popup is destroyed.</summary>
    public virtual void OnClose()
    {
    }

    public void Close()
    {
        if (PopupManager != null) PopupManager.Hide(this);
        else Destroy(gameObject);
    }
}
