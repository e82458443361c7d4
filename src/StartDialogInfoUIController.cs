/*
 * Editor panel for the start dialog command. The text in the field is saved unchanged as the
 * DialogId parameter and restored from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartDialogInfoUIController : MonoBehaviour, ICutsceneCommandInfoUIController
{
    public InputField characterName;

    public CutsceneCommandData GetCommandData()
    {
        var data = new CutsceneCommandData();
        data.commandType = typeof(StartDialog);
        // The field named characterName holds the dialog id, and nothing is validated here.
        data.AddParam(StartDialog.Params.DialogId.ToString(), characterName.text);
        return data;
    }

    public void SetCommandData(CutsceneCommandData commandData)
    {
        characterName.text = commandData.GetParam(StartDialog.Params.DialogId.ToString());
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
