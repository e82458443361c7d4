/*
 * Editor panel that turns a typed duration into a wait cutscene command and restores the field
 * from a saved one.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class CutsceneWaitInfoUIController : MonoBehaviour, ICutsceneCommandInfoUIController
{
    public InputField duration;

    public CutsceneCommandData GetCommandData()
    {
        var data = new CutsceneCommandData();
        data.commandType = typeof(CutsceneWait);
        // Parsing and printing with the invariant culture normalizes the text, so "1.50" is stored
        // as "1.5". Non-numeric text makes float.Parse throw.
        data.AddParam(CutsceneWait.Params.Duration.ToString(), float.Parse(duration.text, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
        return data;
    }

    public void SetCommandData(CutsceneCommandData commandData)
    {
        duration.text = commandData.GetParam(CutsceneWait.Params.Duration.ToString());
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
