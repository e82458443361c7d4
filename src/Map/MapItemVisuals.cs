/*
 * Controllers that change a map item's look in answer to SetItemVisualState commands. The base
 * class gathers colliders and locator groups under a visual root. The plain controller shows or
 * hides its object and grows it in with a scale tween. The indexed controllers turn on the one
 * child visual picked by an "index" parameter, and that child becomes their visual root.
 */
using System.Collections.Generic;
using com.calnero.quest;
using DG.Tweening;
using RSG;
using UnityEngine;

public enum MapItemVisualStates { None, Visible, Invisible }

public enum VisualCommandTypes { SetSkin, SetRepairIndex, SetVisualState }

/// <summary>Shared parts of the item's visual controllers: its colliders and locator groups.</summary>
public abstract class MapItemVisualBase : MonoBehaviour, IItemVisualBase
{
    public List<Collider> GetVisualColliders3D()
    {
        return new List<Collider>(VisualRoot().GetComponentsInChildren<Collider>(true));
    }

    public List<MapLocatorGroupComponent> GetLocators()
    {
        var groups = new List<MapLocatorGroupComponent>(VisualRoot().GetComponentsInChildren<MapLocatorGroupComponent>(true));
        // Each group is told which visual owns it, so code holding a locator group can reach its
        // controller.
        foreach (var group in groups) group.ItemVisual = this;
        return groups;
    }

    protected virtual GameObject VisualRoot() { return gameObject; }

    public abstract IPromise ExecuteCommand(SetItemVisualState command);
}

/// <summary>The item's plain look; shown or hidden by visual state commands.</summary>
public class MapItemBaseVisualController : MapItemVisualBase
{
    public void SetVisualState(MapItemVisualStates state, bool animated)
    {
        // None leaves the object's active state as it was.
        if (state == MapItemVisualStates.None) return;
        gameObject.SetActive(state == MapItemVisualStates.Visible);
    }

    public override IPromise ExecuteCommand(SetItemVisualState command)
    {
        SetVisualState(command.data.visualState, !command.executeInstantly);
        // Only an animated show waits. Instant commands and hide commands resolve at once.
        if (command.executeInstantly || command.data.visualState != MapItemVisualStates.Visible) return Promise.Resolved();
        var promise = new Promise();
        // The prefab's scale is kept before zeroing. For example, (1,1,1) drops to 0 and grows
        // back to (1,1,1) over 0.3 seconds, and the promise resolves when the tween ends.
        Vector3 scale = transform.localScale;
        transform.localScale = Vector3.zero;
        transform.DOScale(scale, 0.3f).OnComplete(() => promise.Resolve());
        return promise;
    }
}

/// <summary>Shows exactly one of its Visuals, chosen by the "index" parameter (-1: none yet).</summary>
public abstract class MapItemIndexedVisualController : MapItemVisualBase
{
    public List<GameObject> Visuals = new List<GameObject>();

    protected int activeIndex = -1;

    protected override GameObject VisualRoot()
    {
        // An out-of-range index falls back to the object itself: activeIndex 3 with two visuals
        // uses gameObject.
        return activeIndex >= 0 && activeIndex < Visuals.Count ? Visuals[activeIndex] : gameObject;
    }

    public override IPromise ExecuteCommand(SetItemVisualState command)
    {
        string index;
        if (command.data.parameters != null && command.data.parameters.TryGetValue("index", out index))
        {
            // The value must be an integer string. An index outside the list turns every visual
            // off.
            activeIndex = int.Parse(index);
            gameObject.SetActive(true);
            for (int i = 0; i < Visuals.Count; i++) Visuals[i].SetActive(i == activeIndex);
        }
        // Invisible hides the whole object after the index has been applied, so the chosen visual
        // stays recorded.
        if (command.data.visualState == MapItemVisualStates.Invisible) gameObject.SetActive(false);
        return Promise.Resolved();
    }
}

public class MapItemSkinController : MapItemIndexedVisualController
{
    public int ActiveSkinIndex { get { return activeIndex; } }
}

public class MapItemRepairController : MapItemIndexedVisualController
{
}
