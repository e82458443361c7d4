/*
 * Declares a task type that adds nothing to TaskBase, so it acts exactly like the base task under
 * its own type name.
 */
#region using statements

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

public class PayXStar : TaskBase
{
}
