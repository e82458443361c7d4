/*
 * Cutscene step that runs only the unlock commands of a named task group, all at once, and
 * completes when every one has finished. It reads the group name the same way the visual set
 * command does, but filters the built list to UnlockCommand instances before running it.
 */
using System.Collections.Generic;
using FluxCore.DataGenerator;
using RSG;
using Zenject;

public class GenericUnlockSet : CutsceneCommand
{

    public enum Params
    {
        TaskGroupId
    }

    [Inject]
    TaskCommandController taskCommandController;

    public string visualTaskGroupName = string.Empty;

    public GenericUnlockSet()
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

    /// <summary>
    /// Keeps group order. A group with no unlock commands yields an empty list, which
    /// ExecuteCommandGroup resolves at once.
    /// </summary>
    public List<TaskCommand> GetCommandList()
    {
        List<TaskCommand> resultCommandList = new List<TaskCommand>();

        List<TaskCommand> commandList = taskCommandController.GetTaskCommandListOfGroup(visualTaskGroupName);
        foreach (var command in commandList)
        {
            if(command is UnlockCommand){
                resultCommandList.Add(command);
            }
        }

        return resultCommandList;
    }
}
