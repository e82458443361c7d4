/*
 * Holds the chair side of a table pairing: a link back to its Table and the locator groups beneath
 * it. Area.AddSeatComponents fills in both fields in the editor.
 */
#region using statements

using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using DG.Tweening;
using Zenject;
using AdvancedStateMachine;
using FSM.States;
using com.calnero.localization;
using SimpleSpielLibrary.Utils;
using com.calnero.core.objective;
using com.calnero.quests;
using CityComponent.Ingredient;
using Tutorial;
using DG.TweeningExtensions;
using DG.TweeningExtensions.Containers;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

#endregion

public class ChairGroup : MonoBehaviour
{
    [SerializeField]
    public Table Table;

    [SerializeField]
    public List<MapLocatorGroupComponent> LocatorGroups;
}
