using System;

/// <summary>Texts and actions of a ConfirmationPopup; without a no action it has only the OK button.</summary>
public class ConfirmationPopupData : PopupData
{
    public string TitleKey;
    public string DescriptionKey;
    public string[] Replacements;
    public Action OkAction;
    public string OkKey;
    public Action NoAction;
    public string NoKey;
    public bool IsCloseable;

    public ConfirmationPopupData(string name, string titleKey, string descriptionKey, string[] replacements, Action okAction, string okKey, Action noAction, string noKey, bool isCloseable)
        : base(name)
    {
        TitleKey = titleKey;
        DescriptionKey = descriptionKey;
        Replacements = replacements;
        OkAction = okAction;
        OkKey = okKey;
        NoAction = noAction;
        NoKey = noKey;
        IsCloseable = isCloseable;
    }
}
