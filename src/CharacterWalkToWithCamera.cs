/*
 * Cutscene step that walks a named character to a scene locator while the isometric camera follows
 * it, completing once the move callback fires. Data handling matches the plain walk command: the
 * TargetLocator parameter is parsed as JSON locator data and turned into a Transform through
 * LocatorLoader. Start turns follow mode on before the move and turns it off inside the callback,
 * just before Complete.
 */
using FluxCore.DataGenerator;
using RSG;
using UnityEngine;
using Zenject;
using DG.Tweening;
using UnityEngine.AI;
using com.calnero.puzzlecafe;
using FluxCore;

public class CharacterWalkToWithCamera : CutsceneCommand
{
    public enum Params
    {
        CharacterName,
        TargetLocator
    }

    [Inject]
    LocatorLoader locatorLoader;

    [Inject]
    CharacterManager characterManager;

    public string characterName;
    public Transform target;

    public CharacterWalkToWithCamera()
    {
    }

    public override void Start()
    {
        base.Start();
        CharacterControl characterController = characterManager.CreateOrGetCharacter(characterName);
        // The camera controller is looked up through the scene resource holder on each Start
        // rather than injected.
        IsometricCameraController cameraController = SingletonComponent<SceneResourceHolder>.Instance.GetMainCamera().GetComponent<IsometricCameraController>();
        cameraController.StartFollowMode(characterController.transform);
        // Follow mode ends in the same callback whether or not the character arrived.
        characterController.MoveTo(target, (arrived, pathStatus) => { cameraController.StopFollowMode(); Complete();});
    }

    public override void Complete()
    {
        base.Complete();
    }

    public override CutsceneCommandResponse GetCommandResponse()
    {
        return null;
    }

    public override void ProcessCommandData()
    {
        if (commandData == null)
            return;

        characterName = commandData.GetParam(Params.CharacterName.ToString());

        string targetLocator = commandData.GetParam(Params.TargetLocator.ToString());
        LocatorData locator = JsonSupport
            .LoadFromString<LocatorData>(targetLocator, null);

        GameObject locatorGo = locatorLoader.GetLocator(locator)?.gameObject;
        if (locatorGo == null)
        {
            Debug.LogError("CharacterWalkToWithCamera cutscene command , targetLocator :" + targetLocator + " not found on the scene");
            return;
        }
        target = locatorGo.transform;
    }
}
