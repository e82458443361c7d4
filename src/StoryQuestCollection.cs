/*
 * Keeps a serialized list of story quests and rebuilds two lookups from it after each deserialize.
 * One lookup is keyed by quest id; the other is nested by area, then episode, then quest. A later
 * entry with the same quest id replaces an earlier one. Only the list is serialized, so
 * OnBeforeSerialize has nothing to do.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoryQuestCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<StoryQuest> StoryQuests;
    Dictionary<int, StoryQuest> QuestToStoryQuest = new Dictionary<int, StoryQuest>();

    Dictionary<int, Dictionary<int, Dictionary<int, StoryQuest>>> DetailedDic = new Dictionary<int, Dictionary<int, Dictionary<int, StoryQuest>>>();

    public void OnAfterDeserialize()
    {
        QuestToStoryQuest.Clear();
        DetailedDic.Clear();
        foreach (StoryQuest sq in StoryQuests)
        {
            QuestToStoryQuest[sq.QuestId] = sq;
            

            #region Population of Detailed Dictionary
            if(!DetailedDic.ContainsKey(sq.AreaId))
            {
                DetailedDic.Add(sq.AreaId, new Dictionary<int, Dictionary<int, StoryQuest>>());
            }
            if(!DetailedDic[sq.AreaId].ContainsKey(sq.EpisodeId))
            {
                DetailedDic[sq.AreaId].Add(sq.EpisodeId, new Dictionary<int, StoryQuest>());
            }
            // Example: quest 5 in area 1, episode 2 is stored at DetailedDic[1][2][5].
            DetailedDic[sq.AreaId][sq.EpisodeId][sq.QuestId] = sq;
            #endregion
        }
    }

    public void OnBeforeSerialize()
    {
        
    }

    /// <summary>
    /// An unknown id, area or episode throws KeyNotFoundException in these lookups.
    /// </summary>
    public StoryQuest GetStoryQuestByQuestId(int questId)
    {
        return QuestToStoryQuest[questId];
    }

    public Dictionary<int, Dictionary<int, StoryQuest>> GetStoryQuestsByArea(int areaId)
    {
        return DetailedDic[areaId];
    }

    public Dictionary<int, StoryQuest> GetStoryQuestsByEpisode(int areaId, int episodeId)
    {
        return DetailedDic[areaId][episodeId];
    }
}
