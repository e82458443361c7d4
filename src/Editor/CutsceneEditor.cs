using System;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public interface ICutsceneCommandInfoUIController
{
    CutsceneCommandData GetCommandData();
    void SetCommandData(CutsceneCommandData commandData);
    GameObject GetGameObject();
}

public static class CutsceneEditorUIHelper
{
    /// <summary>The index of the option with this text; 0 when none has it.</summary>
    public static int GetDropdownIndex(Dropdown dropdown, string text)
    {
        return Math.Max(0, dropdown.options.FindIndex(o => o.text == text));
    }
}

/// <summary>The editor's shared storage (a stand-in on this machine): one file per cutscene under the user's folder.</summary>
public class CSECutsceneDataHandler : MonoBehaviour
{
    [Inject] CutsceneDataManager cutsceneDataManager;

    public void SaveOrUpdate(CutsceneData data)
    {
        JsonSupport.Save("CutsceneEditor/" + cutsceneDataManager.User + "/Cutscenes/" + data.name, data);
    }
}

/// <summary>Like CSECutsceneDataHandler for task command groups.</summary>
public class CSETaskDataHandler : MonoBehaviour
{
    [Inject] CutsceneDataManager cutsceneDataManager;

    public void SaveOrUpdate(TaskCommandGroupData data)
    {
        JsonSupport.Save("CutsceneEditor/" + cutsceneDataManager.User + "/TaskGroups/" + data.name, data);
    }
}

/// <summary>The game's text prompt: an input field and an OK button, shown by Ask until a non-empty text is confirmed.</summary>
public class PromtOverlay : MonoBehaviour
{
    public Text Title;
    public InputField Input;
    public Button OkButton;

    Action<string> _onDone;

    void Awake()
    {
        OkButton.onClick.AddListener(OnOk);
        SetShown(false);
    }

    public void Ask(string titleKey, Action<string> onDone)
    {
        _onDone = onDone;
        if (Title != null) Title.text = FluxCore.SingletonComponent<com.calnero.localization.LocalizationManager>.Instance.GetLocalizedString(titleKey);
        Input.text = "";
        SetShown(true);
        Debug.Log("Prompt: " + titleKey);
    }

    void OnOk()
    {
        if (_onDone == null || string.IsNullOrEmpty(Input.text)) return;
        var done = _onDone;
        _onDone = null;
        SetShown(false);
        done(Input.text);
    }

    void SetShown(bool shown)
    {
        foreach (Transform child in transform) child.gameObject.SetActive(shown);
    }
}
