/*
 * Editor panel for the start skin selection command. The typed item id is saved as the ItemId
 * parameter and restored from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartSkinSelectionInfoUIController : MonoBehaviour, ICutsceneCommandInfoUIController
{
    public InputField itemId;

    public CutsceneCommandData GetCommandData()
    {
        var data = new CutsceneCommandData();
        data.commandType = typeof(StartSkinSelection);
        // The text is stored as typed, with no trimming or validation.
        data.AddParam(StartSkinSelection.Params.ItemId.ToString(), itemId.text);
        return data;
    }

    public void SetCommandData(CutsceneCommandData commandData)
    {
        itemId.text = commandData.GetParam(StartSkinSelection.Params.ItemId.ToString());
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
