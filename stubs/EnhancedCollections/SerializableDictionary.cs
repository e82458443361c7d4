// Stand-in for EnhancedCollections' SerializableDictionary (a Dictionary kept through Unity serialization as key and value lists).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedCollections
{
	[Serializable]
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
	{
		[SerializeField] List<TKey> keys = new List<TKey>();
		[SerializeField] List<TValue> values = new List<TValue>();

		public void OnBeforeSerialize()
		{
			keys.Clear();
			values.Clear();
			foreach (var pair in this) { keys.Add(pair.Key); values.Add(pair.Value); }
		}

		public void OnAfterDeserialize()
		{
			Clear();
			if (keys == null || values == null) return;
			for (int i = 0; i < keys.Count && i < values.Count; i++)
				if (keys[i] != null) this[keys[i]] = values[i];
		}
	}
}
