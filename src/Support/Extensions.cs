using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
    public static T PopAt<T>(this List<T> list, int index)
    {
        T item = list[index];
        list.RemoveAt(index);
        return item;
    }
}

public static class GameObjectExtensions
{
    /// <summary>The union of the world bounds of the object's colliders (inactive ones included); its position when it has none.</summary>
    public static Bounds GetMaxBoundsByCollider(this GameObject gameObject)
    {
        bool any = false;
        float minX = 0, minY = 0, minZ = 0, maxX = 0, maxY = 0, maxZ = 0;
        foreach (var collider in gameObject.GetComponentsInChildren<Collider>(true))
        {
            Bounds b = collider.bounds;
            Vector3 c = b.center, e = b.extents;
            if (!any || c.x - e.x < minX) minX = c.x - e.x;
            if (!any || c.y - e.y < minY) minY = c.y - e.y;
            if (!any || c.z - e.z < minZ) minZ = c.z - e.z;
            if (!any || c.x + e.x > maxX) maxX = c.x + e.x;
            if (!any || c.y + e.y > maxY) maxY = c.y + e.y;
            if (!any || c.z + e.z > maxZ) maxZ = c.z + e.z;
            any = true;
        }
        var bounds = new Bounds();
        if (!any)
        {
            bounds.center = gameObject.transform.position;
            return bounds;
        }
        bounds.center = new Vector3((minX + maxX) / 2, (minY + maxY) / 2, (minZ + maxZ) / 2);
        bounds.extents = new Vector3((maxX - minX) / 2, (maxY - minY) / 2, (maxZ - minZ) / 2);
        return bounds;
    }
}

namespace com.calnero.puzzlecafe
{
    /// <summary>A task with the template names of its item and of the item's area.</summary>
    public class TaskItemArea<T1, T2, T3>
    {
        public T1 activeTask;
        public T2 item;
        public T3 area;

        public TaskItemArea(T1 activeTask, T2 item, T3 area)
        {
            this.activeTask = activeTask;
            this.item = item;
            this.area = area;
        }
    }

    public class ItemDataCollection
    {
        public List<ItemData> itemList = new List<ItemData>();
    }

    /// <summary>Names a locator: the area it belongs to and its object name.</summary>
    public class LocatorData
    {
        public int areaId;
        public string name;
    }
}
