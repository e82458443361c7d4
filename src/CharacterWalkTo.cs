/*
 * Cutscene step that walks a named character to a scene locator and completes when the move
 * callback fires. ProcessCommandData decodes the TargetLocator parameter as JSON locator data and
 * resolves it to a Transform through LocatorLoader, so the locator must already be loaded when the
 * data is processed. Start then fetches or spawns the character and starts the move.
 */
using FluxCore.DataGenerator;
using RSG;
using Zenject;
using UnityEngine;
using DG.Tweening;
using UnityEngine.AI;
using com.calnero.puzzlecafe;

public class CharacterWalkTo : CutsceneCommand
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

    public CharacterWalkTo()
    {
    }

    public override void Start()
    {
        base.Start();
        CharacterControl characterController = characterManager.CreateOrGetCharacter(characterName);
        // Complete runs whatever arrived and pathStatus report, so an unreachable target still
        // ends the step.
        characterController.MoveTo(target,(arrived,pathStatus)=>{Complete();});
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
        // When no locator matches, target keeps whatever value it had before.
        if(locatorGo == null){
            Debug.LogError("CharacterWalkTo cutscene command , targetLocator :" + targetLocator + " not found on the scene");
            return;
        }
        target = locatorGo.transform;
    }
}
