/*
 * Gives the character list and each character's portrait and unlock state. The list is read once,
 * on first use, from a JSON text asset and kept afterwards; lookups go by Id. Portraits come from
 * a sprite atlas, and unlocking follows the completion of the character's quest.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.quests;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>The characters from Resources/Data/Characters; one is unlocked once its unlock quest is completed.</summary>
public class CharacterInfoManager
{
    private const string DataPath = "Data/Characters";
    private const string AtlasPath = "Atlases/CharacterAtlas";

    private List<CharacterInfo> _characters;

    public IEnumerable<CharacterInfo> GetCharacters()
    {
        if (_characters == null)
        {
            var text = Resources.Load<TextAsset>(DataPath);
            // A missing asset gives an empty list, so every lookup returns null and no character
            // counts as unlocked.
            _characters = text == null ? new List<CharacterInfo>() : JsonConvert.DeserializeObject<List<CharacterInfo>>(text.text);
        }
        return _characters;
    }

    public CharacterInfo GetCharacter(int id)
    {
        // The first character with that Id; a duplicate Id is never found.
        return GetCharacters().FirstOrDefault(c => c.Id == id);
    }

    public Sprite GetSprite(CharacterInfo character, bool locked)
    {
        var atlas = Resources.Load<SpriteAtlas>(AtlasPath);
        // Example: Portrait "Chef" gives "ChefLocked" for a locked character and "Chef" otherwise;
        // null when the atlas is missing.
        return atlas == null ? null : atlas.GetSprite(character.Portrait + (locked ? "Locked" : ""));
    }

    public bool IsUnlocked(int id)
    {
        var character = GetCharacter(id);
        if (character == null) return false;
        // An UnlockQuestId of 0 means the character is unlocked from the start.
        if (character.UnlockQuestId == 0) return true;
        var quest = SingletonComponent<QuestManager>.Instance.questCollection.FindQuestById(character.UnlockQuestId);
        // An unknown quest id keeps the character locked.
        return quest != null && quest.isCompleted;
    }
}
