/*
 * A task that reads its "Duration" parameter as minutes and stores it in seconds.
 */
using System.Globalization;
using UnityEngine;

using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Collections;
using EnhancedCollections;
using com.calnero.core.extensions;
using com.calnero.core.objective;
using Leopotam.Ecs;
using AdvancedStateMachine;
using Zenject;
using Enums;
using UnityEngine.SceneManagement;
using CoreExtensions;

using Random = UnityEngine.Random;

public class PayXStarWaitYMinute : TaskBase
{
    public static string YParameterName = "Duration";
    
    public float duration;

    public override void PrepareParameters()
    {
        base.PrepareParameters();
        // The invariant culture makes "1.5" parse as 1.5 in any locale, which gives 90 seconds.
        // Text that cannot be parsed makes this throw.
        duration = float.Parse(parameters[YParameterName], CultureInfo.InvariantCulture) * 60;
    }
}
