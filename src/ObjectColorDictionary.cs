/*
 * A serializable dictionary mapping Unity objects to colors.
 */
using UnityEngine;
using EnhancedCollections;

[System.Serializable]
public class ObjectColorDictionary : SerializableDictionary<Object, Color>
{ }
