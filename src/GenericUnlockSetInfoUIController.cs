/*
 * Editor panel for a generic unlock set command, where the author picks a task command group by
 * name. The dropdown lists only groups that contain at least one command whose type derives from
 * UnlockCommand. The chosen group name is stored as the TaskGroupId parameter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GenericUnlockSetInfoUIController : MonoBehaviour, ICutsceneCommandInfoUIController
{
    [Inject]
    TaskCommandDataManager taskCommandDataManager;

    public Dropdown taskCommandGroup;

    void Start()
    {
        FillTaskCommandGroupDropdown();
    }

    private void FillTaskCommandGroupDropdown()
    {
        taskCommandGroup.ClearOptions();
        List<Dropdown.OptionData> optionDatas = new List<Dropdown.OptionData>();
        foreach (var commandGroupData in taskCommandDataManager.dataCollection.taskCommandGroupList)
        {
            foreach (var commandData in commandGroupData.commandDataList)
            {
                // IsSubclassOf excludes UnlockCommand itself. The break adds each group once even
                // if it has several unlock commands.
                if (commandData.commandType.IsSubclassOf(typeof(UnlockCommand)))
                {
                    optionDatas.Add(new Dropdown.OptionData { text = commandGroupData.name });
                    break;
                }
            }
        }
        taskCommandGroup.AddOptions(optionDatas);
    }

    public CutsceneCommandData GetCommandData()
    {
        var data = new CutsceneCommandData();
        data.commandType = typeof(GenericUnlockSet);
        // Throws when the dropdown has no options, because value then indexes nothing.
        string name = taskCommandGroup.options[taskCommandGroup.value].text;
        data.AddParam(GenericUnlockSet.Params.TaskGroupId.ToString(), name);
        return data;
    }

    public void SetCommandData(CutsceneCommandData commandData)
    {
        string name = commandData.GetParam(GenericUnlockSet.Params.TaskGroupId.ToString());
        // Refilled first so the lookup below sees the current group list even if Start has not run
        // yet.
        FillTaskCommandGroupDropdown();
        taskCommandGroup.value = CutsceneEditorUIHelper.GetDropdownIndex(taskCommandGroup, name);
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
