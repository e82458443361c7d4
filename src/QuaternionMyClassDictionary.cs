/*
 * A serializable dictionary mapping quaternions to MyClass, a small class holding an int and a
 * string.
 */
using EnhancedCollections;
using UnityEngine;

[System.Serializable]
public class MyClass
{
    public int i;
    public string str;
}

[System.Serializable]
public class QuaternionMyClassDictionary : SerializableDictionary<Quaternion, MyClass> { }
