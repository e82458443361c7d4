/*
 * Editor panel for the some-time-later transition command. It maps two duration fields and a
 * hide-mode toggle to string parameters and back.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class SomeTimeLaterInfoUIController : MonoBehaviour, ICutsceneCommandInfoUIController
{
    public InputField transitionDuration;
    public InputField textDuration;
    public Toggle isHideMode;
    
    public CutsceneCommandData GetCommandData()
    {
        var data = new CutsceneCommandData();
        data.commandType = typeof(SomeTimeLaterTransition);
        // Durations go through invariant-culture float parsing, so "2.0" is saved as "2".
        // Non-numeric text throws a FormatException.
        data.AddParam(SomeTimeLaterTransition.Params.TransitionDuration.ToString(),    float.Parse(transitionDuration.text, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)     );
        data.AddParam(SomeTimeLaterTransition.Params.TextDuration.ToString(),          float.Parse(textDuration.text, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)           );
        // bool.ToString gives "True" or "False", which bool.Parse in SetCommandData reads back.
        data.AddParam(SomeTimeLaterTransition.Params.IsHideMode.ToString(),                          isHideMode.isOn.ToString()        );
        return data;
    }

    public void SetCommandData(CutsceneCommandData commandData)
    {
        transitionDuration.text = commandData.GetParam(SomeTimeLaterTransition.Params.TransitionDuration.ToString());
        textDuration.text       = commandData.GetParam(SomeTimeLaterTransition.Params.TextDuration.ToString()      );
        // Throws if the stored value is missing or is not a boolean string.
        isHideMode.isOn       = bool.Parse(commandData.GetParam(SomeTimeLaterTransition.Params.IsHideMode.ToString()       ));
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
