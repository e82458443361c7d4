using System;

/// <summary>A character of the game as the contacts list shows it.</summary>
[Serializable]
public class CharacterInfo
{
    public int Id;
    public string Name;
    public string Description;
    public string TemplateName;
    public bool IsUnlockable;
    public int Order;
    public string Portrait;
    public int UnlockQuestId;
}
