/*
 * Editor panel for the start skin set selection command. The typed id is saved as the SkinSetId
 * parameter and restored from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartSkinSetSelectionInfoUIController : MonoBehaviour, ICutsceneCommandInfoUIController
{
    public InputField skinsetId;

    public CutsceneCommandData GetCommandData()
    {
        var data = new CutsceneCommandData();
        data.commandType = typeof(StartSkinSetSelection);
        // The text is stored as typed, with no trimming or validation.
        data.AddParam(StartSkinSetSelection.Params.SkinSetId.ToString(), skinsetId.text);
        return data;
    }

    public void SetCommandData(CutsceneCommandData commandData)
    {
        skinsetId.text = commandData.GetParam(StartSkinSetSelection.Params.SkinSetId.ToString());
    }


    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
