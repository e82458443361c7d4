using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Every food of the cookbook; FoodDic indexes them by id once loaded.</summary>
public class FoodInfoCollection : ScriptableObject
{
    public List<FoodInfo> Foods = new List<FoodInfo>();

    [NonSerialized]
    public Dictionary<string, FoodInfo> FoodDic = new Dictionary<string, FoodInfo>();

    private void OnEnable()
    {
        FoodDic = new Dictionary<string, FoodInfo>();
        foreach (var food in Foods) FoodDic[food.Id] = food;
    }
}
