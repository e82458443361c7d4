/*
 * Cutscene step that plays a named character's wave and completes when the wave callback fires.
 * The character comes from CharacterManager, which creates it if it doesn't exist yet, and only
 * the CharacterName parameter is read.
 */
using FluxCore.DataGenerator;
using RSG;
using UnityEngine;
using Zenject;
using DG.Tweening;
using UnityEngine.AI;

public class CharacterWave : CutsceneCommand
{
    public enum Params
    {
        CharacterName
    }

    [Inject]
    CharacterManager characterManager;

    public string characterName;

    public CharacterWave()
    {
    }

    public override void Start()
    {
        base.Start();
        CharacterControl characterController = characterManager.CreateOrGetCharacter(characterName);
        // The step stays unfinished until Wave invokes this callback.
        characterController.Wave(()=>{Complete();});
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
    }
}
