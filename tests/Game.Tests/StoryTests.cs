using com.calnero.quests;
using UnityEngine;
using Xunit;

public class StoryTests
{
	[Fact]
	public void NewPlayerStartsTheStoryWithTheFirstQuestsPreScene()
	{
		Scene.Boot();
		Engine.Tick(1.5f);
		var quest = QuestManager.Instance.activeQuestCollection.FindQuestById(1);
		Assert.Equal(QuestStateType.AVAILABLE, quest.QuestState);
		Assert.Equal("Intro", CutsceneManager.Instance.currentCutscene.CutSceneId);
		Assert.Equal(1, ExtendedQuestManager.Instance.ActiveAreaId);
	}
}
