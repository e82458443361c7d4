/*
 * Editor panel for a custom map animation cutscene command. A dropdown built from the private
 * Animations enum names supplies the prefab name, and a text field supplies the duration. Loading
 * refills the dropdown and selects the stored name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class PlayCustomMapAnimationInfoUIController : MonoBehaviour, ICutsceneCommandInfoUIController
{
    private enum Animations
    {
        Dummy,
        Area1FloorCleanDustAnimation,
        Area3OvenFireAnimation
    }

    public Dropdown animations;
    public InputField duration;

    private void Start()
    {
        FillAnimationsDropdown();
    }

    private void FillAnimationsDropdown()
    {
        animations.ClearOptions();
        List<Dropdown.OptionData> optionDatas = new List<Dropdown.OptionData>();

        // Options follow enum declaration order. Renaming a member changes which names can be
        // saved and matched on load.
        var names = Enum.GetNames(typeof(Animations));
        foreach(var name in names)
        {
            optionDatas.Add(new Dropdown.OptionData { text = name });
        }

        animations.AddOptions(optionDatas);
    }

    public CutsceneCommandData GetCommandData()
    {
        var data = new CutsceneCommandData();
        data.commandType = typeof(PlayCustomMapAnimation);
        data.AddParam(PlayCustomMapAnimation.Params.PrefabName.ToString(), animations.options[animations.value].text);
        // Invariant-culture parsing and printing normalize the number. Non-numeric text throws.
        data.AddParam(PlayCustomMapAnimation.Params.Duration.ToString(), float.Parse(duration.text, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
        return data;
    }

    public void SetCommandData(CutsceneCommandData commandData)
    {
        string animationValue = commandData.GetParam(PlayCustomMapAnimation.Params.PrefabName.ToString());
        string durationValue = commandData.GetParam(CharacterPlayAnimation.Params.Duration.ToString());

        // Refilled first so the index lookup matches the enum names even before Start has run.
        FillAnimationsDropdown();
        animations.value = CutsceneEditorUIHelper.GetDropdownIndex(animations, animationValue);
        duration.text = durationValue;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
