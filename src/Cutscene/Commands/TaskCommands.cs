using com.calnero.puzzlecafe;
using RSG;
using Zenject;

/// <summary>Unlocks a food (param FoodId); a played unlock also recomputes the weights, an instant replay leaves that to AreaLoader.</summary>
public class FoodUnlockCommand : UnlockCommand
{
    [Inject] FoodManager foodManager;

    public string foodId;

    public override void ProcessCommandData()
    {
        foodId = commandData.GetParam("FoodId");
    }

    public override IPromise Execute()
    {
        if (foodId == null) ProcessCommandData();
        if (!foodManager.IsUnlocked(foodId))
        {
            foodManager.AddTaskUnlockedFood(foodId);
            if (!executeInstantly) foodManager.CalculateFoodWeights();
        }
        return Promise.Resolved();
    }
}

/// <summary>Puts a character (param CharacterName) at a locator (param TargetLocator, LocatorData JSON).</summary>
public class SetCharacterLocation : TaskCommand
{
    [Inject] CharacterManager characterManager;
    [Inject] LocatorLoader locatorLoader;

    public string characterName;
    public LocatorData locator;

    public override void ProcessCommandData()
    {
        characterName = commandData.GetParam("CharacterName");
        locator = JsonSupport.LoadFromString<LocatorData>(commandData.GetParam("TargetLocator"), null);
    }

    public override IPromise Execute()
    {
        if (locator == null) ProcessCommandData();
        var target = locatorLoader.GetLocator(locator);
        if (target == null) return Promise.Rejected(new System.Exception("No locator " + locator.name));
        characterManager.CreateOrGetCharacter(characterName).transform.position = target.transform.position;
        return Promise.Resolved();
    }
}
