/*
 * Builds task commands from named group data and runs lists of them together. Group data comes
 * from TaskCommandDataManager, and each entry's commandType name picks the class resolved through
 * the container. The static helpers set the executeInstantly flag and start a list as one promise.
 */
using System;
using System.Collections.Generic;
using FluxCore.DataGenerator;
using RSG;
using Zenject;

public class TaskCommandController
{
    [Inject]
    TaskCommandController.Factory taskCommandFactory;

    [Inject]
    TaskCommandDataManager taskCommandDataManager;

    public TaskCommandController()
    {
    }

    public void Init(){
    }

    public static void SetExecuteInstantly(List<List<TaskCommand>> commandGroupList, bool value){

        foreach (var commandGroup in commandGroupList)
        {
            SetExecuteInstantly(commandGroup,value);
        }
    }

    public static void SetExecuteInstantly(List<TaskCommand> commandList, bool value){

        foreach (var command in commandList)
        {
            command.executeInstantly = value;
        }
    }


    /// <summary>
    /// Every Execute is called in list order before anything is awaited; an empty list returns an
    /// already resolved promise.
    /// </summary>
    public static IPromise ExecuteCommandGroup(List<TaskCommand> commandList){
        if(commandList != null && commandList.Count<=0)
            return Promise.Resolved();

        List<IPromise> tasks = new List<IPromise>();
        foreach (var command in commandList)
        {
            tasks.Add(command.Execute());
        }

        //Execute All Tasks Same Time And Resolve When All Are Finished
        return Promise.All(tasks);
    }

    /// <summary>
    /// Each call creates new command instances and attaches their data without calling
    /// ProcessCommandData.
    /// </summary>
    public List<TaskCommand> GetTaskCommandListOfGroup(string taskGroupName)
    {
        TaskCommandGroupData taskCommandGroupData = taskCommandDataManager.GetTaskCommandGroupDataByName(taskGroupName);
        List<TaskCommand> commandList = new List<TaskCommand>();

        foreach (TaskCommandData taskCommandData in taskCommandGroupData.commandDataList)
        {
            TaskCommand taskCommand = taskCommandFactory.Create(taskCommandData.commandType.ToString());
            taskCommand.commandData = taskCommandData;
            commandList.Add(taskCommand);
        }

        return commandList;
    }

    public class Factory:Factory<string,TaskCommand> { 

        [Inject]
        DiContainer container;

        /// <summary>
        /// Type.GetType finds a bare type name such as UnlockCommand only in the calling assembly
        /// or mscorlib; the as cast gives null for a resolved object that isn't a TaskCommand.
        /// </summary>
        public TaskCommand Create(string type)
        {
            return container.Resolve(Type.GetType(type)) as TaskCommand;
        }
    }
}
