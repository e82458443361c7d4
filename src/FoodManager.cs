/*
 * Loads the food collection and the sprite atlas, tracks which foods tasks have unlocked, and
 * picks a weighted random unlocked food. Initialization waits for pending asset reads before it
 * marks the manager ready, and GetFood and GetFoods rely on that. Foods are added through
 * AddTaskUnlockedFood in unlock order. CalculateFoodWeights must run after changes so the random
 * pick uses current weights, with the newest unlocks weighted highest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.calnero.core.assetloader.xsl;
using com.calnero.IL2CPPUtils;
using com.calnero.xml;
using com.calnero.managers;
using com.calnero.XML;
using UnityEngine.U2D;
using UnityEngine.Assertions;
using com.calnero.core.assetloader.AssetLoaderService;
using Zenject;
using System.Linq;

public sealed class FoodManager : BaseManager<FoodManager>
{
    #region Dependencies
    [Inject]
    private GameConfigurationManager _gameConfigurationManager;
    #endregion

    private FoodInfoCollection Foods;
    private SpriteAtlas FoodAtlas;

    private const string FoodCollectionPath = "Foods";
    private const string FoodAtlasPath = "Atlases/FoodAtlas";

    /// <summary>
    /// Kept in unlock order.
    /// </summary>
    private List<FoodInfo> _taskUnlockedFoods = new List<FoodInfo>();
    private List<FoodInfo> _foodsByCumulativeWeight = new List<FoodInfo>();
    private int _cumulativeFoodWeight;

    #region BaseManager
    public override void AddDelegate(ISubscriber subscriber)
    {   
    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {   
    }

    protected override IEnumerator InitializeManager()
    {
        // The collection arrives through the callback, and the wait below holds readiness until no
        // asset is pending.
        AssetLoader.ReadCollection<FoodInfoCollection>(FoodCollectionPath, c => Foods = c);
        FoodAtlas = Resources.Load<SpriteAtlas>(FoodAtlasPath);

        yield return new WaitWhile(IsWaitingAnyAsset);

        SetManagerReady();
    }
    #endregion

    public bool IsUnlocked(string foodId)
    {
        // Linear scan by id. A food added twice still counts as one unlock here.
        return _taskUnlockedFoods.Any(f => f.Id == foodId);
    }

    public void AddTaskUnlockedFood(string id)
    {
        // Adding the same id twice stores it twice, and it then takes two weight slots.
        _taskUnlockedFoods.Add(GetFood(id));
    }

    public void CalculateFoodWeights()
    {
        _cumulativeFoodWeight = 0;
        // Walks from the newest unlock to the oldest, so the running total grows toward older
        // foods. With four foods and the default settings, weights from newest to oldest are
        // 13000, 5000, 3000 and 1000, and the cumulative weights are 13000, 18000, 21000 and
        // 22000.
        for (int i = _taskUnlockedFoods.Count - 1; i >= 0; i--)
        {
            if (i == _taskUnlockedFoods.Count - 1)
            {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.LastUnlockedWeight", 13000);
            }
            else if (i == _taskUnlockedFoods.Count - 2)
            {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.SecondToLastPreviousUnlockedWeight", 5000);
            }
            else if (i == _taskUnlockedFoods.Count - 3)
            {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.ThirdToLastPreviousUnlockedWeight", 3000);
            }
            else
            {
                _taskUnlockedFoods[i].Weight = _gameConfigurationManager.GetIntConfiguration("Customer.PlaceDish.DefaultUnlockedWeight", 1000);
            }

            _cumulativeFoodWeight += _taskUnlockedFoods[i].Weight;
            _taskUnlockedFoods[i].CumulativeWeight = _cumulativeFoodWeight;
        }
        
        // The random pick walks a copy sorted so that the largest CumulativeWeight comes last.
        _foodsByCumulativeWeight = new List<FoodInfo>(_taskUnlockedFoods);
        // Because the totals rise as the index falls, with positive weights this sort yields the
        // reverse of unlock order.
        _foodsByCumulativeWeight.Sort(FoodInfo.CumulativeWeightAscending);
    }

    [ContextMenu("GetRandomUnlockedFood")]
    public FoodInfo GetRandomUnlockedFood()
    {
        if (_taskUnlockedFoods.Count > 0)
        {
            // Unity's integer Random.Range excludes the max, so the draw lies between 1 and the
            // total minus 1. With the totals above, a draw of 15000 passes 13000 and stops at the
            // second-newest food (18000).
            var random = Random.Range(1, _cumulativeFoodWeight);

            for(int i = 0; i < _foodsByCumulativeWeight.Count;i++)
            {
                if(random <= _foodsByCumulativeWeight[i].CumulativeWeight)
                {
                    return _foodsByCumulativeWeight[i];
                }
            }

            // Reached when no bucket matched, for example when CalculateFoodWeights has never run
            // and the sorted copy is empty. The newest unlock is returned instead.
            Debug.LogError("No food selected for random unlocked.");
            return _taskUnlockedFoods.Last();
        }
        else
        {
            Debug.LogError("Unlocked food count 0");
            // Callers must handle null; the sprite helper below then returns no sprite.
            return null;
        }
    }

    public FoodInfo GetFood(string id)
    {
        // Foods is null until initialization has finished.
        return Foods.FoodDic[id];
    }

    public List<FoodInfo> GetFoods()
    {
        return Foods.Foods;
    }

    public Sprite GetSpriteOfFood(FoodInfo foodInfo)
    {
        return FoodAtlas.GetSprite(foodInfo.Thumbnail.SpriteName);
    }

    public Sprite GetLockedSpriteOfFood(FoodInfo foodInfo)
    {
        // Locked sprites use the thumbnail sprite name with a "Locked" suffix, looked up in the
        // same atlas.
        return FoodAtlas.GetSprite(foodInfo.Thumbnail.SpriteName + "Locked");
    }

    public Sprite GetRandomUnlockedFoodSprite()
    {
        FoodInfo foodInfo = GetRandomUnlockedFood();
        return foodInfo == null ? null : GetSpriteOfFood(foodInfo);
    }
}
