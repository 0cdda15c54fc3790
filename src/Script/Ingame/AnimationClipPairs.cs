/*
 * Keeps a list of clip pairs: each key is a base clip and each value its current clip. Entries are
 * found by the key clip's name or by list index.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimationClipPairs : List<KeyValuePair<AnimationClip, AnimationClip>>
{

    public AnimationClipPairs(int capacity) : base(capacity)
    {
    }


    public int FindIndex(string name)
    {
        return FindIndex(clipPair => clipPair.Key.name.Equals(name));
    }


    public bool IsOriginalClip(int index)
    {
        // A pair counts as original while its value is still the key clip itself.
        return base[index].Key.Equals(base[index].Value);
    }


    public AnimationClip this[string name]
    {
        get
        {
            // Find returns a default pair when no key name matches, so an unknown name reads as
            // null.
            return this.Find(clipPair => clipPair.Key.name.Equals(name)).Value;
        }

        set
        {
            int index = FindIndex(name);
            // Setting a name that matches no key does nothing.
            if (index >= 0)
                base[index] = new KeyValuePair<AnimationClip, AnimationClip>(base[index].Key, value);
        }
    }

    /// <summary>
    /// Hides the List indexer so that reads and writes touch only the value; the key clip at that
    /// index is kept.
    /// </summary>
    public new AnimationClip this[int index]
    {
        get
        {
            return base[index].Value;
        }
        set
        {
            base[index] = new KeyValuePair<AnimationClip, AnimationClip>(base[index].Key, value);
        }
    }

}
