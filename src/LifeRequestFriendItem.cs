/*
 * One selectable friend row in the life request popup. SetData stores the friend and fills the
 * avatar, name and level. Changes to the check mark are raised again as OnSelect with the stored
 * friend, and the popup uses this to enable its send or ask button.
 */
using System;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;

public class LifeRequestFriendItem : MonoBehaviour
{


    [SerializeField]
    protected SocialFriendAvatar Avatar;

    [SerializeField]
    protected SocialFriendNameLabel FriendNameLabel;

    [SerializeField]
    protected com.calnero.localization.ui.LocalizedLabelUI FriendLevel;

    [SerializeField]
    protected Toggle CheckMark;

    private FriendInfo _friendInfo;
    public event Action<FriendInfo, bool> OnSelect;

    protected void Start()
    {
        CheckMark.onValueChanged.AddListener(OnToggleChanged);
    }

    /// <summary>
    /// Fires for user clicks and for SetState calls that change the value, since both go through
    /// the toggle.
    /// </summary>
    private void OnToggleChanged(bool isSelected)
    {
        if (OnSelect != null)
        {
            OnSelect(_friendInfo, isSelected);
        }
    }

    public void SetState(bool isSelected)
    {
        CheckMark.isOn = isSelected;
    }

    public bool IsSelected()
    {
        return CheckMark.isOn;
    }

    public FriendInfo GetFriendInfo()
    {
        return _friendInfo;
    }

    public void SetData(FriendInfo friendInfo)
    {
        _friendInfo = friendInfo;
        FriendNameLabel.SetData(_friendInfo);
        // Fills the "Level" placeholder of the localized label with the friend's level.
        FriendLevel.SetReplacementList("Level", _friendInfo.CommonData.Level.ToString());
        Avatar.SetData(_friendInfo);
    }
}
