/*
 * Links a quest id to its area, its episode and its follower quest ids. The matching Quest is
 * looked up lazily from QuestManager's collection.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

using Newtonsoft.Json;


using FluxCore;
using com.calnero.quests;

[Serializable]
public class StoryQuest
{
    public int QuestId;
    public int AreaId;
    public int EpisodeId;

    Quest _quest;
    [JsonIgnore]
    public Quest Quest
    {
        get
        {
            // Looks the quest up again while the cached quest is null or has Id 0.
            if (_quest == null || _quest.Id == 0)
            {
                _quest = SingletonComponent<QuestManager>.Instance.questCollection.FindQuestById(QuestId);
            }

            return _quest;
        }
    }

    public List<int> FollowerQuests;
}
