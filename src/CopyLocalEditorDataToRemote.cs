/*
 * Pushes all locally loaded cutscenes and task command groups to the injected data handlers when a
 * button is pressed. The typed user name goes to the cutscene data manager first. Then each
 * cutscene and each task group is saved or updated one at a time.
 */
using Zenject;
using UnityEngine;
using UnityEngine.UI;

public class CopyLocalEditorDataToRemote : MonoBehaviour
{
    [Inject]
    CutsceneDataManager cutsceneDataManager;
    [Inject]
    TaskCommandDataManager taskCommandDataManager;
    [Inject]
    CSECutsceneDataHandler cutsceneDataHandler;
    [Inject]
    CSETaskDataHandler taskDataHandler;

    public InputField userName;
    public Button copyButton;

    private void Start()
    {
        copyButton.onClick.AddListener(OnCopyButtonClicked);
    }

    private void OnCopyButtonClicked()
    {
        // An empty user name skips the whole copy without any message.
        if (!string.IsNullOrEmpty(userName.text))
        {
            cutsceneDataManager.SetUser(userName.text);
            foreach (var cutsceneData in cutsceneDataManager.cutsceneDataCollection.cutsceneList)
            {
                cutsceneDataHandler.SaveOrUpdate(cutsceneData);
            }
            foreach (var taskCommandGroupData in taskCommandDataManager.dataCollection.taskCommandGroupList)
            {
                taskDataHandler.SaveOrUpdate(taskCommandGroupData);
            }
        }
    }
}
