/*
 * Keeps one pooled working-icon instance per target Transform, parented under this object and
 * placed at the target's local position. Start registers the prefab with GameObjectPool if it is
 * not yet known. ShowWorkingIcon pops or reuses an icon and starts its animation, and
 * UpdateWorkingIcon refreshes it. HideWorkingIcon stops it and pushes it back to the pool. The
 * dictionary is the only record of which targets currently have an icon.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class BaseWorkingIconLinker : MonoBehaviour
{
    [SerializeField]
    private GameObject workingIconPrefab;

    /// <summary>
    /// Keyed by the target Transform; an entry exists from ShowWorkingIcon until HideWorkingIcon or
    /// AllHideWorkingIcon removes it.
    /// </summary>
    private Dictionary<Transform, BaseWorkingIconItem> workingIconDic = new Dictionary<Transform, BaseWorkingIconItem>();

    void Start()
    {
        if (GameObjectPool.ContainsKey(workingIconPrefab) == false)
        {
            GameObjectPool.RegisterPrefab(workingIconPrefab.name, workingIconPrefab);
        }
    }

    public void ShowWorkingIcon(Transform targetTransform, long endTime = 0)
    {
        BaseWorkingIconItem workingIconItem;
        // Repeated calls for the same target reuse its existing icon and only restart the
        // animation with the new end time.
        if (workingIconDic.ContainsKey(targetTransform))
        {
            workingIconItem = workingIconDic[targetTransform];
        }
        else
        {
            workingIconItem = GameObjectPool.Pop(workingIconPrefab).GetComponent<BaseWorkingIconItem>();
            workingIconDic[targetTransform] = workingIconItem;
        }

        var workingIconTransform = workingIconItem.transform;
        workingIconTransform.SetParent(transform);
        // The target's localPosition is copied as is, without converting between the target's
        // parent and this object.
        workingIconTransform.localPosition = targetTransform.localPosition;
        workingIconTransform.localRotation = Quaternion.identity;
        workingIconTransform.localScale = Vector3.one;
        workingIconItem.AnimationStart(targetTransform, endTime);
    }

    public void HideWorkingIcon(Transform targetTransform)
    {
        if (workingIconDic.ContainsKey(targetTransform) == false)
            return;

        var workingIconItem = workingIconDic[targetTransform];
        workingIconItem.AnimationStop();
        GameObjectPool.Push(workingIconItem.gameObject);
        workingIconDic.Remove(targetTransform);
    }

    public void AllHideWorkingIcon()
    {
        // Copies the values first, then destroys each icon outright rather than pushing it to the
        // pool, and finally empties the map.
        List<BaseWorkingIconItem> list = workingIconDic.Values.ToList();
        for(int i = 0; i < list.Count; i++)
        {
            Destroy(list[i].gameObject);
        }

        workingIconDic.Clear();
    }

    public void UpdateWorkingIcon(Transform targetTransform)
    {
        if (workingIconDic.ContainsKey(targetTransform) == false)
            return;

        workingIconDic[targetTransform].UpdateUI();
    }
}
