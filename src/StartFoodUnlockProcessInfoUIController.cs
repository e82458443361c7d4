/*
 * Editor panel for a start food unlock process command. The dropdown shows food names from the
 * food manager, but the stored parameter is the food id. Saving therefore maps name to id, and
 * loading maps id back to name.
 */
using com.calnero.core.localstorage;
using com.calnero.IL2CPPUtils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class StartFoodUnlockProcessInfoUIController : MonoBehaviour, ICutsceneCommandInfoUIController
{
    [Inject]
    FoodManager foodManager;

    public Dropdown foods;

    void Start()
    {
        FillFoodsDropdown();
    }

    private void FillFoodsDropdown()
    {
        foods.ClearOptions();
        List<Dropdown.OptionData> optionDatas = new List<Dropdown.OptionData>();
        foreach (var food in foodManager.GetFoods())
        {
            optionDatas.Add(new Dropdown.OptionData { text = food.Name });
        }
        foods.AddOptions(optionDatas);
    }

    public CutsceneCommandData GetCommandData()
    {
        var data = new CutsceneCommandData();
        data.commandType = typeof(StartFoodUnlockProcess);

        string name = foods.options[foods.value].text;

        // If two foods share a name, the first match wins. An unmatched name yields null and then
        // a NullReferenceException on Id.
        data.AddParam(StartFoodUnlockProcess.Params.FoodId.ToString(), GetFoodInfoByName(name).Id);
        return data;
    }

    public void SetCommandData(CutsceneCommandData commandData)
    {
        string id = commandData.GetParam(StartFoodUnlockProcess.Params.FoodId.ToString());
        FillFoodsDropdown();
        // The stored id must exist in the food manager's lookup for the name to be found.
        foods.value = CutsceneEditorUIHelper.GetDropdownIndex(foods, foodManager.GetFood(id).Name);
    }

    /// <summary>
    /// Linear search by display name that returns null when no food matches.
    /// </summary>
    private FoodInfo GetFoodInfoByName(string name)
    {
        foreach (var food in foodManager.GetFoods())
        {
            if (food.Name == name)
            {
                return food;
            }
        }
        return null;
    }

    public GameObject GetGameObject()
    {
        return gameObject;
    }
}
