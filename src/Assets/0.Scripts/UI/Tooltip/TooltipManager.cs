/*
 * Shows tooltips under a root object at a world position converted into this transform's local
 * space. A tooltip is hidden by a timer, a click on the root, or an explicit hide call.
 * ShowTooltip maps each TooltipType to a TooltipPrefabType (Info or Core), creates that prefab
 * once into a cache, fills it from a loosely typed parameter array, activates rootObj and, for
 * most types, starts WaitHide. Show and hide share the current prefab type, one auto-hide
 * coroutine handle and an optional hide callback. Each hide resets the type to Max, stops the
 * coroutine, and runs and then clears the callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using STExtensions;



public class TooltipManager : MonoBehaviour
{
	private static TooltipManager _inst;
	/// <summary>
	/// WaitHide waits this many seconds only when it is started without a delay. The value is
	/// exposed read-only through HideWaitTime.
	/// </summary>
	[SerializeField] private float m_HideWaitTime = 3f;
    /// <summary>
    /// Auto-hide delay, in seconds, for every branch of ShowTooltip that starts WaitHide.
    /// </summary>
    [SerializeField] private float m_MaxShowTime = 5f;
    [SerializeField] private GameObject rootObj;
    [SerializeField] private GameObject[] tooltipPrefabs;
    /// <summary>
    /// Cache of created tooltips, indexed by (int)TooltipPrefabType. GetTooltipObject fills each
    /// slot at most once, and after that the slot is only moved, shown or hidden.
    /// </summary>
    private Component[] tooltipObjs = new Component[12];
    /// <summary>
    /// Max means nothing is showing. Every hide path resets to it, and ShowTooltip overwrites it
    /// before it touches the cache.
    /// </summary>
    private TooltipPrefabType curTooltipPrefabType = TooltipPrefabType.Max;
    /// <summary>
    /// Read once in Start. A ShowTooltip before then converts positions with the default Matrix4x4
    /// instead of this transform's matrix, and later moves of this transform are not reflected.
    /// </summary>
    Matrix4x4 worldToLocalMatrix;
    private System.Action m_HideCB;

    public static TooltipManager Inst
    {
        get
        {
            return _inst;
        }
    }
    public float HideWaitTime {
        get { return m_HideWaitTime; }
    }

    /// <summary>
    /// The one pending auto-hide. Each show stops the earlier one before it may start another, so
    /// only the newest tooltip's timer can fire.
    /// </summary>
    Coroutine m_WaitHideCoroutine;

    void Awake()
    {
        // Turns off Unity's OnGUI layout pass for this behaviour.
        useGUILayout = false;     // ActiveText내에서 에러 발생하여 문제 시정

        _inst = this;
    }

    IEnumerator Start()
    {
        yield return null;

        // Sampled one frame after Start begins, not in Awake.
        worldToLocalMatrix = transform.worldToLocalMatrix;
    }

    void OnDisable() {
        // Drops the handle so that a show or hide after re-enabling does not stop a coroutine from
        // before the disable.
        m_WaitHideCoroutine = null;
    }

    /// <summary>
    /// Forwards the rect's world center and its local scaled width and height, so the params become
    /// (data, width, height). This suits the types that read exactly three values. Skill (five) and
    /// Info (four) need the params overload.
    /// </summary>
    public void ShowTooltip(TooltipType type, RectTransform targetRectTransform, object data) {
        ShowTooltip(type, targetRectTransform.GetWorldPositionByPivot(RectTransformWorldPivotType.Center), data, targetRectTransform.GetLocalScaledWidth(), targetRectTransform.GetLocalScaledHeight());
    }
    public void ShowTooltip(TooltipType type, Vector3 pos, params object[] tooltipParams) {
		// Stops the previous timer so it cannot hide the tooltip about to be shown before that
		// tooltip's own time runs out.
		if(m_WaitHideCoroutine != null) {
			StopCoroutine(m_WaitHideCoroutine);
		}
        // Must be set before GetTooltipObject, which picks its cache slot from this field.
        curTooltipPrefabType = ConvertTooltipPrefabType(type);

        switch(type) {
        case TooltipType.Skill:
        {
            InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
            // Each cast unboxes a parameter, so every value must be boxed with exactly the listed
            // type. An int passed where a float is read throws InvalidCastException.
            item.SetSkillData((int)tooltipParams[0], // 스킬 아이디
            (int)tooltipParams[1], // 스킬 타입
            (int)tooltipParams[2], // 스킬 레벨
            (float)tooltipParams[3], // 스킬 실제 사용 데미지
            (float)tooltipParams[4] // 스킬 사거리
            );
            m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
            rootObj.SetActive(true);
        }
        break;
        case TooltipType.Item:
        {
            // An id missing from dtItemBase shows nothing. By then the old timer is already
            // stopped and curTooltipPrefabType is already set to Info.
            if(Datatable.Inst.dtItemBase.ContainsKey((int)tooltipParams[0])) {
                InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
                // Item and TargetItem differ only in this last flag: true here, false in
                // TargetItem.
                item.SetItemData((int)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2], true);
                m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
                rootObj.SetActive(true);
            }
        }
        break;
        case TooltipType.Post:
        {
            InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
            item.SetPostData((string)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2]);
            m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
            rootObj.SetActive(true);
        }
        break;
        case TooltipType.Info:
        {
            InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
            item.SetData((InfoTooltipType)tooltipParams[0], (InfoTooltipWidthType)tooltipParams[1], (float)tooltipParams[2], (float)tooltipParams[3]);
            m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
            rootObj.SetActive(true);
        }
        break;
        case TooltipType.Hero:
        {
            InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
            item.SetHeroData((int)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2]);
            m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
            rootObj.SetActive(true);
        }
        break;
        case TooltipType.Giant:
        {
            InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
            item.SetGiantData((int)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2]);
            m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
            rootObj.SetActive(true);
        }
        break;
        case TooltipType.Tower:
        {
            InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
            item.SetTowerData((int)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2]);
            m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
            rootObj.SetActive(true);
        }
        break;
        case TooltipType.Core:
        {
            // The Core types use a separate cache slot and component (CoreToolTipItem), and they
            // activate the item explicitly before filling it.
            CoreToolTipItem item = (CoreToolTipItem)GetTooltipObject(typeof(CoreToolTipItem), pos);
            item.gameObject.SetActive(true);
            item.SetData((GiantCoreData)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2]);
            rootObj.SetActive(true);
            m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
        }
        break;

        case TooltipType.GuildBuilding:
        {
            InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
            // No WaitHide is started here, so this tooltip stays until the root is clicked or a
            // hide method is called.
            item.SetGuildBuildingData((int)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2]);            
            rootObj.SetActive(true);
        }
        break;  
        case TooltipType.TargetItem:
        {
            if(Datatable.Inst.dtItemBase.ContainsKey((int)tooltipParams[0])) {
                InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
                item.SetItemData((int)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2], false);
                m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
                rootObj.SetActive(true);
            }
        }
        break;
        case TooltipType.HeroBan:
        {
            InfoTooltipItem item = (InfoTooltipItem)GetTooltipObject(typeof(InfoTooltipItem), pos);
            item.SetHeroBanData((int)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2]);
            m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
            rootObj.SetActive(true);
        }
        break;
        case TooltipType.TargetCore:
        {
            CoreToolTipItem item = (CoreToolTipItem)GetTooltipObject(typeof(CoreToolTipItem), pos);
            item.gameObject.SetActive(true);
            // Matches the Core branch except that it fills the item through SetTargetData.
            item.SetTargetData((GiantCoreData)tooltipParams[0], (float)tooltipParams[1], (float)tooltipParams[2]);
            rootObj.SetActive(true);
            m_WaitHideCoroutine = StartCoroutine(WaitHide(item.gameObject, m_MaxShowTime));
        }
        break;
        }
    }
    /// <summary>
    /// Hides the mapped slot and then the Info slot. For Core types this clears both slots.
    /// m_HideCB runs at most once, because the first call runs it and nulls it before the second
    /// call checks it.
    /// </summary>
    public void HideTooltip(TooltipType type) {
        HideTooltip(ConvertTooltipPrefabType(type));
        HideTooltip(TooltipPrefabType.Info);
    }
    public void HideTooltip(TooltipPrefabType type)
    {
        // rootObj is deactivated even if the given type is not the one currently showing.
        rootObj.SetActive(false);
        if(tooltipObjs[(int)type] != null) {
            tooltipObjs[(int)type].gameObject.SetActive(false);
        }
        
        curTooltipPrefabType = TooltipPrefabType.Max;

        if(m_WaitHideCoroutine != null) {
			StopCoroutine(m_WaitHideCoroutine);
		}

        if(m_HideCB != null) {
            m_HideCB();
        }
        m_HideCB = null;
    }
    /// <summary>
    /// Same reset as HideTooltip, but it deactivates every cached tooltip instead of one slot.
    /// </summary>
    public void HideAllToolTip()
    {
        rootObj.SetActive(false);
        for(int i = 0; i < tooltipObjs.Length; ++i) {
            if(tooltipObjs[i] != null) {
                tooltipObjs[i].gameObject.SetActive(false);
            }
        }
        
        curTooltipPrefabType = TooltipPrefabType.Max;

        if(m_WaitHideCoroutine != null) {
			StopCoroutine(m_WaitHideCoroutine);
		}

        if(m_HideCB != null) {
            m_HideCB();
        }
        m_HideCB = null;
    }

    public void OnClickImg_Root() {
        if(m_WaitHideCoroutine != null) {
			StopCoroutine(m_WaitHideCoroutine);
		}
        // Hides whatever is current. If nothing is showing, this passes Max.
        HideTooltip(curTooltipPrefabType);
    }
    
    /// <summary>
    /// The world position goes through the matrix stored in Start. The first request for a prefab
    /// type instantiates tooltipPrefabs[index] under this transform and caches its componentType
    /// component. Later requests only move it, and componentType is ignored, so each slot must
    /// always be asked for the same type.
    /// </summary>
    Component GetTooltipObject(System.Type componentType, Vector3 pos) {
        // localPosition으로 들어오는 값을 계산해줌
        pos = worldToLocalMatrix.MultiplyPoint(pos);
        // The depth is dropped so the tooltip sits on this transform's plane.
        pos.z = 0;


        int prefabIdx = (int)curTooltipPrefabType;
        if(tooltipObjs[prefabIdx] == null) {
            GameObject go = Giant.Util.Instantiate(tooltipPrefabs[prefabIdx], pos, Quaternion.identity, Vector3.one, transform);
            tooltipObjs[prefabIdx] = go.GetComponent(componentType);
        }
        else {
            tooltipObjs[prefabIdx].transform.localPosition = pos;
        }                 

        return tooltipObjs[prefabIdx];
    }

    /// <summary>
    /// Any TooltipType not listed falls through to Max.
    /// </summary>
    TooltipPrefabType ConvertTooltipPrefabType(TooltipType type) {
        TooltipPrefabType prefabType = TooltipPrefabType.Max;
        switch(type) 
        {
            case TooltipType.Skill: 
            case TooltipType.Item: 
            case TooltipType.Post: 
            case TooltipType.Info:
            case TooltipType.Hero: 
            case TooltipType.Giant: 
            case TooltipType.Tower:             
            case TooltipType.GuildBuilding: 
            case TooltipType.TargetItem: 
            case TooltipType.HeroBan: 
                prefabType = TooltipPrefabType.Info; 
            break;
            case TooltipType.Core:
            case TooltipType.TargetCore:
                prefabType = TooltipPrefabType.Core;
            break;  
        }
        return prefabType;
    }
    
    
    /// <summary>
    /// A delay of -1 means m_HideWaitTime is used instead. Either way, when the wait ends
    /// HideTooltip hides the type that is current at that moment, which also runs m_HideCB.
    /// </summary>
    IEnumerator WaitHide(GameObject obj, float delay = -1) {
		if(delay != -1) {
			yield return new WaitForSeconds(delay);
            HideTooltip(curTooltipPrefabType);
		}
		else {
			yield return new WaitForSeconds(m_HideWaitTime);
            HideTooltip(curTooltipPrefabType);
		}
	}
}
