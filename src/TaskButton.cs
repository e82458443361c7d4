/// <summary>
/// A main UI button that opens the task menu and sets no text.
/// </summary>
public class TaskButton : BaseMainUIButton
{
    protected override void ButtonAction()
    {
        TaskMenu.Create();
    }

    protected override void SetText() {}
}
