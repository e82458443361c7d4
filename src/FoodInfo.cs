/*
 * Serializable description of one food. Its two weight fields are runtime-only and are filled in
 * by the food manager's weighting pass.
 */
using System.Collections.Generic;
using com.calnero.core.localstorage;
using com.calnero.IL2CPPUtils;
using com.calnero.XML;
using com.calnero.xml;
using UnityEngine;

[System.Serializable]
public class FoodInfo
{
    public string Id;
    public string Name;
    public string Description;
    public string Title;
    public List<string> Tips;
    public SpritePath Thumbnail;
    public int Order;

    [System.NonSerialized]
    public int Weight;
    [System.NonSerialized]
    public int CumulativeWeight;
    
    /// <summary>
    /// Comparison for List.Sort that orders by CumulativeWeight, smallest first. Equal weights
    /// compare as zero, and List.Sort is unstable, so tied foods keep no fixed order.
    /// </summary>
    public static int CumulativeWeightAscending(FoodInfo x, FoodInfo y)
    {
        if (x.CumulativeWeight > y.CumulativeWeight)
        {
            return 1;
        }
        else if (x.CumulativeWeight == y.CumulativeWeight)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }
}  
