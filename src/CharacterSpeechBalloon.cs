/*
 * Cutscene step that shows a localized line in a character's speech balloon and finishes when the
 * balloon's callback fires. ProcessCommandData fills the character name, translation key and
 * duration from the command data. Start then fetches or spawns the character, builds the text and
 * hands it to the balloon.
 */
using System.Globalization;
using UnityEngine;
using DG.Tweening;
using RSG;
using com.calnero.puzzlecafe;
using Zenject;
using com.calnero.localization;
using FluxCore.DataGenerator;
using FluxCore;

public class CharacterSpeechBalloon : CutsceneCommand
{
    public enum Params
    {
        CharacterName,
        TranslationKey,
        Duration
    }

    [Inject]
    CharacterManager characterManager;

    public string characterName;
    public string translationKey;
    public float duration;

    public CharacterSpeechBalloon()
    {
    }

    public override void Start(){
        base.Start();
        CharacterControl characterController = characterManager.CreateOrGetCharacter(characterName);

        FluxCommonData fluxCommonData = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
        // The array pairs the PlayerName and PetName placeholders with the values stored in the
        // Common data.
        string localizedString = SingletonComponent<LocalizationManager>.Instance.GetLocalizedString(translationKey,new string[]{"PlayerName",fluxCommonData.Name,"PetName",fluxCommonData.PetName});

        characterController.SpeechBalloon.Show(localizedString,duration,()=>{Complete();});
    }

    public override CutsceneCommandResponse GetCommandResponse(){return null;}

    public override void ProcessCommandData(){
        if(commandData == null )
            return;

        characterName = commandData.GetParam(Params.CharacterName.ToString());
        translationKey = commandData.GetParam(Params.TranslationKey.ToString());
        // Invariant culture reads "1.5" as 1.5 seconds whatever the device locale; non-numeric
        // text throws FormatException.
        duration = float.Parse(commandData.GetParam(Params.Duration.ToString()), CultureInfo.InvariantCulture);
    }
}
