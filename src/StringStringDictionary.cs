/*
 * A serializable dictionary mapping strings to strings.
 */
using System;
using UnityEngine;
using EnhancedCollections;

[Serializable]
public class StringStringDictionary : SerializableDictionary<string, string>
{ }
