/*
 * Builds the whole map at load and keeps it in step with quest progress. LoadAllAreas instantiates
 * every area prefab, links each item to its data, loads locators and fills the template-name
 * dictionary that every later lookup reads. It then replays the effects of completed cutscenes
 * instantly (item visuals, skins, character visuals, unlocks) and tints areas that are not yet
 * visible. Initialize must run first: it loads area data and makes the object listen for
 * active-area changes and quest task refreshes, which untint an area or show timed-task indicators
 * on items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.managers;
using com.calnero.puzzlecafe;
using com.calnero.quests;
using DG.Tweening;
using FluxCore;
using FluxCore.DataGenerator;
using RSG;
using UnityEngine;
using Zenject;

namespace com.calnero.puzzlecafe {

    public class AreaLoader : ITaskSubscriber, IInitializable, IDisposable, ISubscriber
    {
        //Constants
        private static readonly List<int> AlwaysVisibleAreas = new List<int>() { 1, 2, 58 };
        /// <summary>
        /// About 29% grey; assigned to a SpriteRenderer's color it darkens the sprite, which marks
        /// an area as not yet visible.
        /// </summary>
        private static readonly Color TintColor = new Color(75f/255f, 75f/255, 75f/255);
        /// <summary>
        /// Tasks whose TaskInfo.Type equals this value get an item indicator.
        /// </summary>
        private const int TimedTaskType = 2;

        //Managers
        private ItemDataManager _itemDataManager;
        private AreaDataManager _areaDataManager;
        private CutsceneManager _cutsceneManager;
        private ExtendedQuestManager _extendedQuestManager;
        private LocatorLoader _locatorLoader;
        private SkinSetDataManager _skinSetDataManager;
        private FoodManager _foodManager;
        //Maps
        private Dictionary<string,MapAreaComponent> mapAreaDict = new Dictionary<string, MapAreaComponent>();

        
        /// <summary>
        /// Zenject passes the managers in here; nothing is loaded or subscribed until Initialize.
        /// </summary>
        [Inject]
        public AreaLoader(ItemDataManager itemDataManager, AreaDataManager areaDataManager, CutsceneManager cutsceneManager, ExtendedQuestManager extendedQuestManager,
                          LocatorLoader locatorLoader, SkinSetDataManager skinSetDataManager, FoodManager foodManager){
            _itemDataManager = itemDataManager;
            _areaDataManager = areaDataManager;
            _cutsceneManager = cutsceneManager;
            _extendedQuestManager = extendedQuestManager;
            _locatorLoader = locatorLoader;
            _skinSetDataManager = skinSetDataManager;
            _foodManager = foodManager;
        }

        #region Unity Zenject
        /// <summary>
        /// Area data is initialized here, before LoadAllAreas reads areaDataCollection. The event
        /// handler and quest delegate registered here are removed again in Dispose.
        /// </summary>
        public void Initialize()
        {
            _areaDataManager.Init();
            _extendedQuestManager.OnActiveAreaChanged += OnActiveAreaChanged;
            Subscribe();
        }

        public void Dispose()
        {
            _extendedQuestManager.OnActiveAreaChanged -= OnActiveAreaChanged;
            CancelSubscription();
        }
        #endregion

        #region Load Content

        /// <summary>
        /// Every area is instantiated before ProcessMap runs, since the skin and tint steps reach
        /// items and areas by template name across the whole map, and the indicators read the same
        /// dictionary.
        /// </summary>
        public void LoadAllAreas(){

            foreach(AreaData areaData in _areaDataManager.areaDataCollection.areaList){
                LoadArea(areaData);
            }

            ProcessMap();
            ShowTimedQuestIndicators();
        }
        
        public void LoadArea(AreaData area){
            //Create Map Object
            GameObject mapAreaGo = UnityEngine.Object.Instantiate<GameObject>(area.GetTemplate());
            mapAreaGo.name = area.templateName;
            MapAreaComponent mapArea =mapAreaGo.GetComponent<MapAreaComponent>();
            // Keyed by template name; a second area with the same template name replaces the first
            // entry.
            mapAreaDict[area.templateName] = mapArea;

            foreach (MapItemBase itemTemplate in mapArea.GetItemList()){
                // Items are matched to data by their GameObject name within this area's id; a
                // failing item is logged and the rest still load.
                try{
                    itemTemplate.VisualController.SetItemData(_itemDataManager.GetItemByTemplateName(itemTemplate.gameObject.name,area.id));
                }
                catch{
                    LogManager.sendLogErrorEvent("Cannot set item " + itemTemplate.gameObject.name + " at " + area.templateName);
                }
            }

            // Locators are registered per area here, and the walk commands later resolve them
            // through LocatorLoader.
            _locatorLoader.LoadLocators(area);
        }

        /// <summary>
        /// Returns null for an unknown name, which TintProcess relies on to skip areas that have no
        /// map object.
        /// </summary>
        public MapAreaComponent GetMapArea(string name){
            if(mapAreaDict != null && mapAreaDict.ContainsKey(name)){
                return mapAreaDict[name];
            }

            return null;
        }

        /// <summary>
        /// Chains three lookups: the item's area id to its area data, the area's template name to
        /// the loaded map area, and the item's template name to the object in it.
        /// </summary>
        public MapItemBase GetItem(ItemData item){
            AreaData area = _areaDataManager.GetAreaById(item.areaId);
            MapAreaComponent mapArea = GetMapArea(area.templateName);
            return mapArea.GetItem(item.templateName);
        }

        /// <summary>
        /// Tint runs last and sets the color of every active SpriteRenderer in each loaded area, so
        /// it overrides any color the earlier steps gave those renderers.
        /// </summary>
        private void ProcessMap()
        {
            List<string> completedCutSceneList = _extendedQuestManager.GetCompletedCutSceneList();
            ExecuteItemVisuals(completedCutSceneList);
            ProcessSkinSelections(completedCutSceneList);
            ExecuteCharacterVisuals(completedCutSceneList);
            ExecuteUnlocks(completedCutSceneList);

            TintProcess();
        }

        private void TintProcess()
        {
            List<int> visibleAreaList = GetVisibleAreaList();

            foreach(AreaData areaData in _areaDataManager.areaDataCollection.areaList){
                MapAreaComponent mapAreaComponent = GetMapArea(areaData.templateName);

                if (mapAreaComponent == null)
                    continue;

                SetUnlockTint(mapAreaComponent, visibleAreaList.Contains(areaData.id));
            }
        }

        /// <summary>
        /// Each renderer is tinted only when the area is not visible and the renderer lacks the
        /// DisableTint tag; otherwise it is reset to white. For a hidden area, a tagged renderer
        /// stays white while the rest go grey. Inactive renderers are not returned and keep their
        /// color.
        /// </summary>
        private void SetUnlockTint(MapAreaComponent mapArea, bool isVisible)
        {
            SpriteRenderer[] renderers = mapArea.gameObject.transform.GetComponentsInChildren<SpriteRenderer>();
            foreach (var renderer in renderers){
                if(!renderer.CompareTag("DisableTint") && !isVisible){
                    renderer.color = TintColor;
                }
                else{
                    renderer.color = Color.white;
                }
             }
        }

        /// <summary>
        /// Collects, for every completed cutscene the manager knows, the task groups named by its
        /// ItemVisualSet commands, then runs them all instantly; unknown cutscene ids are skipped.
        /// Each group is rebuilt as fresh command objects.
        /// </summary>
        private void ExecuteItemVisuals(List<string> cutsceneList){
            List<List<TaskCommand>> commandGroupList = new List<List<TaskCommand>>();
            foreach (var cutsceneTemplateId in cutsceneList)
            {
                Cutscene cutscene = _cutsceneManager.GetCutscene(cutsceneTemplateId);
                if (cutscene != null)
                {
                    foreach (var cutsceneCommand in cutscene.commandList){
                        if(cutsceneCommand is ItemVisualSet){
                            ItemVisualSet visualCommand = cutsceneCommand as ItemVisualSet;
                            // visualTaskGroupName is only set by ProcessCommandData, so the data
                            // is parsed before the name is read.
                            visualCommand.ProcessCommandData();
                            commandGroupList.Add(visualCommand.GetCommandList(visualCommand.visualTaskGroupName));
                        }
                    }
                }
            }

            ExecuteTaskCommandGroupList(commandGroupList);
        }

        /// <summary>
        /// Same collection as ExecuteItemVisuals, here for CharacterVisualSet commands.
        /// </summary>
        private void ExecuteCharacterVisuals(List<string> cutsceneList){
            List<List<TaskCommand>> commandGroupList = new List<List<TaskCommand>>();
            foreach (var cutsceneTemplateId in cutsceneList)
            {
                Cutscene cutscene = _cutsceneManager.GetCutscene(cutsceneTemplateId);
                if (cutscene != null)
                {
                    foreach (var cutsceneCommand in cutscene.commandList)
                    {
                        if (cutsceneCommand is CharacterVisualSet){
                            CharacterVisualSet visualCommand = cutsceneCommand as CharacterVisualSet;
                            visualCommand.ProcessCommandData();
                            commandGroupList.Add(visualCommand.GetCommandList(visualCommand.visualTaskGroupName));
                        }
                    }
                }
            }

            ExecuteTaskCommandGroupList(commandGroupList);
        }

        /// <summary>
        /// Unlock groups go through GenericUnlockSet.GetCommandList, so only UnlockCommand entries
        /// run. Food weights are recalculated right after those commands are started.
        /// </summary>
        private void ExecuteUnlocks(List<string> cutsceneList){
            List<List<TaskCommand>> commandGroupList = new List<List<TaskCommand>>();
            foreach (var cutsceneTemplateId in cutsceneList)
            {
                Cutscene cutscene = _cutsceneManager.GetCutscene(cutsceneTemplateId);
                if (cutscene != null)
                {
                    foreach (var cutsceneCommand in cutscene.commandList)
                    {
                        if (cutsceneCommand is GenericUnlockSet){
                            GenericUnlockSet visualCommand = cutsceneCommand as GenericUnlockSet;
                            visualCommand.ProcessCommandData();
                            commandGroupList.Add(visualCommand.GetCommandList());
                        }
                    }
                }
            }

            ExecuteTaskCommandGroupList(commandGroupList);
            _foodManager.CalculateFoodWeights();
        }

        /// <summary>
        /// Each command's executeInstantly is true only during the Execute calls below, then it is
        /// reset. The returned promises are not waited on, so the loop goes straight on to the next
        /// group, and any work deferred past Execute sees the flag false if it reads it later.
        /// </summary>
        private void ExecuteTaskCommandGroupList(List<List<TaskCommand>> taskCommandGroupList){
            TaskCommandController.SetExecuteInstantly(taskCommandGroupList, true);

            foreach (var commandGroup in taskCommandGroupList){
                TaskCommandController.ExecuteCommandGroup(commandGroup);
            }

            TaskCommandController.SetExecuteInstantly(taskCommandGroupList, false);
        }

        /// <summary>
        /// Applies progress for the given cutscenes with the same instant execution as at load. It
        /// runs unlocks before character visuals and leaves skins and tint untouched.
        /// </summary>
        public void ExecuteTaskCommandProgress(List<string> cutsceneList){
            ExecuteItemVisuals(cutsceneList);
            ExecuteUnlocks(cutsceneList);
            ExecuteCharacterVisuals(cutsceneList);
        }

        /// <summary>
        /// Gathers item ids from StartSkinSelection (one id each) and StartSkinSetSelection (every
        /// item of the skin set) in completed cutscenes. Ids are parsed with int.Parse, which
        /// throws on non-numeric text. An id named twice is kept twice and processed twice.
        /// </summary>
        private void ProcessSkinSelections(List<string> cutsceneList){
            List<int> skinnedItemIdList = new List<int>();

            foreach (var cutsceneTemplateId in cutsceneList){
                Cutscene cutscene = _cutsceneManager.GetCutscene(cutsceneTemplateId);
                if(cutscene != null){
                    foreach (var cutsceneCommand in cutscene.commandList){
                        
                        if(cutsceneCommand is StartSkinSelection){
                            StartSkinSelection startSkinSelection = cutsceneCommand as StartSkinSelection;
                            startSkinSelection.ProcessCommandData();
                            skinnedItemIdList.Add(int.Parse(startSkinSelection.itemId));
                        }

                        if (cutsceneCommand is StartSkinSetSelection){
                            StartSkinSetSelection startSkinSetSelection = cutsceneCommand as StartSkinSetSelection;
                            startSkinSetSelection.ProcessCommandData();
                            SkinSetData skinSetData = _skinSetDataManager.skinSetCollection.GetSkinSet(int.Parse(startSkinSetSelection.skinSetId));
                            skinnedItemIdList.AddRange(skinSetData.itemIdList);
                        }

                    }
                }
            }

            ProcessSkinSelectionsForItemList(skinnedItemIdList);
        }

        /// <summary>
        /// For each id, reads the selected skin index from SkinInfoManager, then builds a SetSkin
        /// visual command and runs it directly on the item's visual controller, bypassing
        /// TaskCommandController.
        /// </summary>
        private void ProcessSkinSelectionsForItemList(List<int> skinnedItemIdList){
            //Get Skin info manager to get which skin is selected and which index is unlocked
            foreach (var itemId in skinnedItemIdList){

                ItemData itemData = _itemDataManager.GetItemById(itemId);
                int selectedSkinIndex = SingletonComponent<SkinInfoManager>.Instance.GetSelectedSkin(itemData.id);
                // A negative index means no selection is stored, so skin 0 is unlocked and
                // selected to repair the stored state. For example, -1 becomes an index parameter
                // of "0".
                if(selectedSkinIndex < 0)
                {
                    LogManager.sendLogWarningEvent("Selected skin not found for item, fixing for itemId : " + itemId, LogPriority.Warning, "AreaLoader", "ProcessSkinSelectionsForItemList");
                    selectedSkinIndex = 0;
                    SingletonComponent<SkinInfoManager>.Instance.UnlockSkin(itemId,selectedSkinIndex);
                    SingletonComponent<SkinInfoManager>.Instance.SetSkinSelected(itemId, selectedSkinIndex);
                }
                SetItemVisualState itemSkinControlCommand = new SetItemVisualState()
                                                            .SetData(new SetItemVisualState.Data()
                                                                     {
                                                                         commandType = VisualCommandTypes.SetSkin,
                                                                         areaId = itemData.areaId.ToString(),
                                                                         itemId = itemData.id.ToString(),
                                                                         parameters = new Dictionary<string, string>(){{"index",selectedSkinIndex.ToString()}}
                                                                     });
                // Set by hand because this command never passes through
                // ExecuteTaskCommandGroupList.
                itemSkinControlCommand.executeInstantly = true;

                MapAreaComponent areaComponent = GetMapArea(_areaDataManager.GetAreaById(itemData.areaId).templateName);
                MapItemBase item = areaComponent.GetItem(itemData.templateName);
                item.VisualController.ExecuteVisualCommand(itemSkinControlCommand, itemSkinControlCommand.data.parameters);
            }

            ReportSkinSelectionMismatches(skinnedItemIdList);
        }

        /// <summary>
        /// The reverse check: any item with an unlocked skin in SkinInfoManager that no completed
        /// cutscene listed is logged as an error. Nothing is changed.
        /// </summary>
        private void ReportSkinSelectionMismatches(List<int>skinnedItemIdList){
            //Check If any skinned item in skinInfo is missing in task info
            List<int> skinnedItemsInInfo = SingletonComponent<SkinInfoManager>.Instance.GetSkinUnlockedItemList();
            foreach (var itemId in skinnedItemsInInfo){
                if(!skinnedItemIdList.Contains(itemId)){
                    LogManager.sendLogErrorEvent("SkinnedItem (in skin data) not exists in task info anymore , itemId : " + itemId,LogPriority.Error,"AreaLoader","ReportSkinSelectionMismatches");
                }
            }
        }

        /// <summary>
        /// Registers this loader as a QuestManager delegate; CancelSubscription removes it again.
        /// </summary>
        public void Subscribe()
        {
            QuestManager.Instance.AddDelegate(this);
        }

        /// <summary>
        /// The active check lets Dispose run even when QuestManager is no longer active.
        /// </summary>
        public void CancelSubscription()
        {
            if (QuestManager.IsManagerActive())
            {
                QuestManager.Instance.RemoveDelegate(this);
            }
        }

        /// <summary>
        /// Only timed tasks with an ItemId parameter show an indicator. The area must already be
        /// loaded, because mapAreaDict is indexed directly and a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public void TaskRefreshed(ActiveTask activeTask){
            if(activeTask.TaskInfo.Type == TimedTaskType){
                TaskParameter identifierParam = activeTask.TaskInfo.TaskParameters.Find(p=>p.Key == "ItemId");
                if (identifierParam == null)
                    return;
                var itemId = int.Parse(identifierParam.Value);

                ItemData item = _itemDataManager.GetItemById(itemId);
                AreaData area = _areaDataManager.GetAreaById(item.areaId);
                mapAreaDict[area.templateName].mapItemDict[item.templateName].VisualController.ShowIndicator(activeTask);
            }
        }

        /// <summary>
        /// Shows indicators once at load for tasks already running. Activated quests map to their
        /// active task, and timed ones map to a (task, item template, area template) triple. Tasks
        /// without an ItemId become null and are filtered out before the loop.
        /// </summary>
        private void ShowTimedQuestIndicators(){
            List<ActiveQuest> activeQuestList = _extendedQuestManager.GetActiveQuests();
            List<TaskItemArea<ActiveTask,string,string>> timedTaskList = activeQuestList
                .Where(activeQuest => activeQuest.QuestState == QuestStateType.Activated)
                .Select(activeQuest => _extendedQuestManager.GetActiveTask(activeQuest))
                .Where((activeTask => activeTask.TaskInfo.Type == TimedTaskType))
                .Select(activeTask =>{
                    TaskParameter identifierParam = activeTask.TaskInfo.TaskParameters.Find(p => p.Key == "ItemId");
                    if (identifierParam == null)
                        return null;
                    var itemId = int.Parse(identifierParam.Value);

                    ItemData item = _itemDataManager.GetItemById(itemId);
                    AreaData area = _areaDataManager.GetAreaById(item.areaId);
                    return new TaskItemArea<ActiveTask, string, string>(activeTask,item.templateName,area.templateName);
                })
                .Where(timedTask => timedTask != null)
                .ToList();

            foreach(TaskItemArea<ActiveTask,string,string> timedTask in timedTaskList){
                mapAreaDict[timedTask.area].mapItemDict[timedTask.item].VisualController.ShowIndicator(timedTask.activeTask);
            }
        }
        #endregion

        #region Event
        /// <summary>
        /// Only the newly active area is reset to white; other areas keep their tint until
        /// TintProcess runs again.
        /// </summary>
        private void OnActiveAreaChanged(int activeAreaId, ActiveQuest activeQuest){
            AreaData area = _areaDataManager.GetAreaById(activeAreaId);
            SetUnlockTint(mapAreaDict[area.templateName], true);
        }

        /// <summary>
        /// Joins the constant list, the completed areas and the active area, with Distinct removing
        /// repeats, so an area that is both completed and active appears once.
        /// </summary>
        private List<int> GetVisibleAreaList(){
            List<int> result = new List<int>();
            result.AddRange(AlwaysVisibleAreas);
            result.AddRange(_extendedQuestManager.CompletedAreas);
            result.Add(_extendedQuestManager.ActiveAreaId);
            return result.Distinct().ToList();
        }
        #endregion
    }
}
