using System.Collections;
using PuzzleCafe.Installer;
using UnityEngine;
using Zenject;

/// <summary>
/// The editor scene's start: the canvas with the prompt, the map (loaded as in the main scene) that the story's cutscenes
/// preview on, and, once the food list is loaded, one panel per step editor and the copy panel.
/// </summary>
public class CutsceneEditorStart : MonoBehaviour
{
    static readonly string[] Panels =
    {
        "CutsceneWait", "GenericUnlockSet", "NewTaskIntroduce", "PetNameEnter", "PlayCustomMapAnimation", "PlayerNameEnter",
        "SomeTimeLater", "SpawnCustomer", "StartDialog", "StartFoodUnlockProcess", "StartMatch3", "StartSkinSelection",
        "StartSkinSetSelection", "CopyLocalEditorDataToRemote"
    };

    [Inject] DiContainer container;
    [Inject] FoodManager foodManager;

    void Awake()
    {
        var canvas = new GameObject("MainCanvas").transform;
        Instantiate(Resources.Load<GameObject>("Prefabs/PromtOverlay"), canvas).name = "PromtOverlay";
        new GameObject("MainSceneStart").AddComponent<MainSceneStart>();
    }

    IEnumerator Start()
    {
        yield return new WaitUntil(foodManager.IsManagerReady);
        foreach (var panel in Panels) container.InstantiatePrefab(Resources.Load<GameObject>("Editor/" + panel), transform).name = panel;
    }
}
