/*
 * A ScriptableObject that looks up sprites by name. OnEnable fills the lookup from the serialized
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class SpriteCollection : ScriptableObject
{
    [SerializeField] private List<Sprite> Sprites;
    
    private Dictionary<string, Sprite> _cacheDictionary = new Dictionary<string, Sprite>();

    public Sprite GetSprite(string spriteName)
    {
        // The dictionary indexer throws KeyNotFoundException for a name that is not present.
        return _cacheDictionary[spriteName];
    }
    
    private void OnEnable()
    {
        foreach (var sprite in Sprites)
        {
            // If two sprites share a name, the later one in the list wins.
            _cacheDictionary[sprite.name] = sprite;
        }
    }

    [ContextMenu("Sort")]
    private void SortCollection()
    {
        Sprites.Sort((x, y) => x.name.CompareTo(y.name));
    }
}
