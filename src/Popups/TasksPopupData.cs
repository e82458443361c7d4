/// <summary>Opens the tasks popup on a tab (its type name); UnlockFood names a food whose unlock plays in the cookbook.</summary>
public class TasksPopupData : PopupData
{
    public string TabName;
    public string UnlockFood;

    public TasksPopupData(string popupName, string tabName) : base(popupName)
    {
        TabName = tabName;
    }
}
