/*
 * Cutscene step that runs every task command of one named group at once and completes when all of
 * them have finished. The group name comes from the TaskGroupId parameter. The injected controller
 * builds fresh command objects for it, while the static ExecuteCommandGroup runs them.
 */
using System.Collections.Generic;
using FluxCore.DataGenerator;
using RSG;
using Zenject;

public class CharacterVisualSet : CutsceneCommand
{

    public enum Params
    {
        TaskGroupId
    }

    [Inject]
    TaskCommandController taskCommandController;

    public string visualTaskGroupName = string.Empty;

    public CharacterVisualSet()
    {
    }

    public override void Start(){
        base.Start();
        IPromise promise = TaskCommandController.ExecuteCommandGroup(GetCommandList());

        promise.Then(() =>{Complete();});
    }

    public override void Complete(){
        base.Complete();
    }

    public override CutsceneCommandResponse GetCommandResponse(){
        return null;
    }

    public override void ProcessCommandData(){
        if(commandData == null )
            return;

        visualTaskGroupName = commandData.GetParam(Params.TaskGroupId.ToString());
    }

    public List<TaskCommand> GetCommandList()
    {
        return taskCommandController.GetTaskCommandListOfGroup(visualTaskGroupName);
    }

    /// <summary>
    /// Takes the group name explicitly, so callers outside a running cutscene can rebuild the
    /// group's commands.
    /// </summary>
    public List<TaskCommand> GetCommandList(string visualTaskGroupName)
    {
        return taskCommandController.GetTaskCommandListOfGroup(visualTaskGroupName);
    }
}
