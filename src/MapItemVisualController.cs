/*
 * Gives one map item a single entry point to its base, skin and repair visual controllers, which
 * are found among its children. ExecuteVisualCommand routes a visual command to the controller
 * that matches its type and returns that controller's promise, while locator lookups use the first
 * controller present. ShowIndicator places one timed-quest indicator above the item on the world
 * canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using RSG;
using System.Collections.Generic;
using com.calnero.core.objective;
using com.calnero.quest;
using FluxCore; 

public class MapItemVisualController : MonoBehaviour
{

	public MapItemSkinController skinController;
	public MapItemRepairController repairController;
	public MapItemBaseVisualController baseVisualController;

	private ItemData _itemData;
	private TimedQuestMapIndicator _timedQuestMapIndicator;
	public string ItemTemplateName {
		get {
			// Without item data the parent object's name is used, so the object must then have a
			// parent.
			return _itemData != null ? _itemData.templateName : this.transform.parent.gameObject.name;
		}
	}
	private int _itemId;

	public ItemData GetItemData() {
		return _itemData;
	}

	public void SetItemData(ItemData itemData) {
		_itemData = itemData;
	}

	private void Awake() {
		// Passing true also finds controllers on inactive children.
		skinController = this.gameObject.GetComponentInChildren<MapItemSkinController>(true);
		repairController = this.gameObject.GetComponentInChildren<MapItemRepairController>(true);
		baseVisualController = this.gameObject.GetComponentInChildren<MapItemBaseVisualController>(true);
	}

	public bool IsSkinnedItem () {
		if (skinController != null) {
			// A negative ActiveSkinIndex means no skin is applied.
			return skinController.ActiveSkinIndex >= 0;
		}
		return false;
	}

	[ContextMenu("GetActiveLocatorGroups")]
	public List<MapLocatorGroupComponent> GetActiveLocatorGroups() {
		List<MapLocatorGroupComponent> activeLocatorGroups = new List<MapLocatorGroupComponent>();

		// Only one controller is asked, in the order base, skin, repair; with none, an empty list
		// comes back.
		if (baseVisualController != null) {
			activeLocatorGroups = baseVisualController.GetLocators();
		} else if (skinController != null) {
			activeLocatorGroups = skinController.GetLocators();
		} else if (repairController != null) {
			activeLocatorGroups = repairController.GetLocators();
		}

		return activeLocatorGroups;
	}

	public MapLocatorGroupComponent GetLastActiveGroupComponent(IItemVisualBase itemBase) {
		// Returns null when no active locator group holds this visual.
		return GetActiveLocatorGroups().Find((MapLocatorGroupComponent c) => c.ItemVisual == itemBase);
	}

	public IPromise ExecuteVisualCommand(SetItemVisualState command, Dictionary<string, string> parameters) {
		IPromise result = null;

		// Visible turns the object on before any controller runs; other states leave activity to
		// the controllers.
		if(command.data.visualState != MapItemVisualStates.None ) {
			if(command.data.visualState == MapItemVisualStates.Visible) {
				this.gameObject.SetActive(true);
			}
		}

		if (SetItemVisualState.IsRepairCommand(command.data.commandType)) {
			// Setting a repair index hides the base visual before the repair controller runs, as
			// setting a skin does below.
			if (command.data.commandType == VisualCommandTypes.SetRepairIndex) {
				if (baseVisualController) {
					baseVisualController.SetVisualState(MapItemVisualStates.Invisible , false);
				}
			}
			if (repairController) {
				result = repairController.ExecuteCommand(command);
			}
		}

		if (SetItemVisualState.IsSkinCommand(command.data.commandType)) {
			if (command.data.commandType == VisualCommandTypes.SetSkin) {
				if (baseVisualController) {
					baseVisualController.SetVisualState(MapItemVisualStates.Invisible , false);
				}
			}
			if (skinController) {
				result = skinController.ExecuteCommand(command);
			}
		}

		// If more than one check matches, the promise from the last matching controller is
		// returned.
		if (SetItemVisualState.IsBaseCommand(command.data.commandType)) {
			if (baseVisualController) {
				result = baseVisualController.ExecuteCommand(command);
			}
		} 

		// With no matching controller the caller still gets a resolved promise.
		return result == null ? Promise.Resolved() : result;
	}

	[ContextMenu("Show Indicator")]
	public void ShowIndicator(ActiveTask activeTask) {
		// An indicator is created only once per item.
		if(_timedQuestMapIndicator != null) {
			return;
		}

        GameObject worldCanvasObject = GameObject.Find("WorldCanvas");
        var timedQuestMapIndicatorPrefab = Resources.Load<TimedQuestMapIndicator>("TimedQuestMapIndicator");
        _timedQuestMapIndicator = Instantiate(timedQuestMapIndicatorPrefab, worldCanvasObject.transform);
		_timedQuestMapIndicator.SetTask(activeTask);
		var maxBounds = this.gameObject.GetMaxBoundsByCollider();
		var newPos = maxBounds.center;
		newPos.y -= maxBounds.extents.y;
		// Puts the indicator at 95% of the collider bounds' height above their bottom: a center y
		// of 2 with an extent of 1 gives 2 - 1 + 2 × 0.95 = 2.9.
		newPos.y += (maxBounds.extents.y * 2) * 0.95f;
		_timedQuestMapIndicator.transform.position = newPos;
	}
}
