/*
 * Merges a decoded JSON object into the dictionary. Keys are converted to TKey. A null value
 * deletes its entry. GiantNetElement values are updated in place or created, and other values are
 * cast. With isClear, keys absent from the payload are removed first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// 서버 응답의 {"키": 값} 을 받는 사전. 키는 문자열로 와서 TKey 로 바뀐다
public class GiantDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IGiantCollection
{
	public Action<TKey, TValue> newDelegate;
	public Action<TKey, TValue> updateDelegate;

	public void UpdateValues(IDictionary value, bool isClear)
	{
		if (value == null)
		{
			return;
		}

		// Keys are converted once so that the removal pass and the merge loop share them; the
		// merge loop matches them by position.
		List<TKey> keys = new List<TKey>();
		foreach (DictionaryEntry entry in value)
		{
			keys.Add((TKey)AL.Util.CastValue(typeof(TKey), entry.Key));
		}

		if (isClear)
		{
			List<TKey> removeKeys = new List<TKey>();
			foreach (TKey key in Keys)
			{
				if (!keys.Contains(key))
				{
					removeKeys.Add(key);
				}
			}
			for (int i = 0; i < removeKeys.Count; i++)
			{
				Remove(removeKeys[i]);
			}
		}

		int index = 0;
		foreach (DictionaryEntry entry in value)
		{
			TKey key = keys[index++];
			object data = entry.Value;

			if (data == null)
			{
				Remove(key);
				continue;
			}

			TValue current;
			bool isNew = !TryGetValue(key, out current);

			if (typeof(GiantNetElement).IsAssignableFrom(typeof(TValue)))
			{
				GiantNetElement element = current as GiantNetElement;
				if (isNew)
				{
					element = (GiantNetElement)Activator.CreateInstance(typeof(TValue));
					element.OnSetKey(entry.Key);
				}
				element.UpdateValues(data as IDictionary, isClear);
				current = (TValue)(object)element;
			}
			else
			{
				current = (TValue)AL.Util.CastValue(typeof(TValue), data);
			}

			this[key] = current;

			// newDelegate fires only for keys that were not present before, while updateDelegate
			// fires for every non-null entry, new ones included.
			if (isNew && newDelegate != null)
			{
				newDelegate(key, current);
			}
			if (updateDelegate != null)
			{
				updateDelegate(key, current);
			}
		}
	}

	void IGiantCollection.UpdateValues(object value, bool isClear)
	{
		UpdateValues(value as IDictionary, isClear);
	}
}
