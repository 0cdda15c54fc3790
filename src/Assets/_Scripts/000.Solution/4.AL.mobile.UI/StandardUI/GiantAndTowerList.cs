/*
 * Hosts a two-tab popup with a giant list and a tower list. The tab type's integer value indexes
 * both the page objects and the per-tab id and plant arrays. Open methods force a tab and open its
 * list handler. Tab presses switch pages and, in Edit mode, pass the stored selection for that
 * tab. Each handler opens only once until Close resets the opened flags. Item taps from either
 * handler are passed on through this object's events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//자이언트 타워 선택 UI 팝업 공통
public class GiantAndTowerList : MonoBehaviour
{
    [SerializeField]
    private GameObject              m_RootObj;
	[SerializeField]
	private GameObject[]            m_TabPageObjs;
	[SerializeField]
	private TabButtonGroup          m_TabButtonGroup;
	[SerializeField]
	private UIGiantListHandler      m_GiantListHandler;
    [SerializeField]
    private UITowerListHandler      m_TowerListHandler;

	private GiantTowerSelectMode    m_SelectMode;
	private GiantTowerTabType       m_CurrentTabType;
	private bool                    m_isOpenedGiant;
	private bool                    m_isOpenedTower;
    /// <summary>
    /// Selected ids and used-plant maps per tab, indexed by tab type. They are filled only in Edit
    /// mode, or by the tower-id setters, and OnPressTab reads them.
    /// </summary>
    private int[] m_idsSelected = new int[2];
    private Dictionary<int, int>[] m_UsedPlants= new Dictionary<int,int>[2];

	public event Action<int> onChangeTab;
	public event Action<GiantListItem> onClickGiantListItem;
	public event Action<TowerListItem> onClickTowerListItem;


    void Awake()
    {
        this.m_GiantListHandler.onClickListItem += this.OnSelectItem;
        this.m_TowerListHandler.onClickListItem += this.OnSelectItem;
    }
	void OnDestroy() 
    {
		this.m_GiantListHandler.onClickListItem -= OnSelectItem;
        this.m_TowerListHandler.onClickListItem -= OnSelectItem;
	}

    // 모드 설정 
    public void SetMode(GiantTowerSelectMode mode, int idPlant = 0, int idGiant = 0, Dictionary<int, int> usedPlantsByGiant = null, int idTower = 0, Dictionary<int, int> usedPlantsByTower = null)
    {
        this.m_SelectMode = mode;
        if(m_SelectMode == GiantTowerSelectMode.Edit)
        {
            m_idsSelected[0] = idGiant;
            m_idsSelected[1] = idTower;
            m_UsedPlants[0] = usedPlantsByGiant;
            m_UsedPlants[1] = usedPlantsByTower;
        }

    }

    // 자이언트 탭으로 오픈
    public void OpenGiantList(int idGiant = 0, int idPlant = 0, Dictionary<int, int> usedPlants = null)
    {
		this.m_RootObj.SetActive(true);

		// The tab group is rebound on every open, and the button is highlighted before the page
		// switch.
		this.m_TabButtonGroup.Init(OnPressTab);
		this.m_TabButtonGroup.UpdateSelectTabButtonUI((int)GiantTowerTabType.Giant);

		// Forcing the switch runs it even when the giant tab is already current. The given id is
		// not stored in m_idsSelected.
		this.SelectTab(GiantTowerTabType.Giant, true, idGiant, usedPlants);
	}
    //타워 탭으로 오픈
    public void OpenTowerList(int idTower = 0, int idPlant = 0, Dictionary<int, int> usedPlants = null)
    {
		this.m_RootObj.SetActive(true);

		this.m_TabButtonGroup.Init(OnPressTab);
		this.m_TabButtonGroup.UpdateSelectTabButtonUI((int)GiantTowerTabType.Tower);
        // The tower id is stored so that a later tower tab press in Edit mode reselects the same
        // tower.
        m_idsSelected[(int)GiantTowerTabType.Tower] = idTower;
        this.SelectTab(GiantTowerTabType.Tower, true, idTower, usedPlants);
	}
    //닫기 
	public void Close()
    {
		this.m_GiantListHandler.Close();
		this.m_TowerListHandler.Close();

		// Resetting both flags makes the next open call each handler's Open again.
		this.m_isOpenedGiant = m_isOpenedTower = false;
		this.m_RootObj.SetActive(false);
	}

    //아이템 선택
    public void SelectItem(int id)
    {
		// Selection goes only to the list of the tab now shown.
		switch (this.m_CurrentTabType)
        {	
		case GiantTowerTabType.Giant:
            this.m_GiantListHandler.SelectItem(id);
            break;
        case GiantTowerTabType.Tower:
            this.m_TowerListHandler.SelectItem(id);
            break;
        default:
			break;
		}
	}
    void OnSelectItem(GiantListItem item)
    {
        if (this.onClickGiantListItem != null)
        {
            this.onClickGiantListItem(item);
		}
	}
    void OnSelectItem(TowerListItem item)
    {
        if (this.onClickTowerListItem != null)
        {
            this.onClickTowerListItem(item);
        }
    }

    //타워 선택 탭 체인지 용 
    public void ChangeIDSelectItemTower(int idTower)
    {
        // Changes which tower the next tower tab press in Edit mode passes on. It has no effect
        // until that press.
        m_idsSelected[(int)GiantTowerTabType.Tower] = idTower;
    }

    //탭 누를때 
    public void OnPressTab(int selectType)
    {

        if (this.m_SelectMode == GiantTowerSelectMode.Edit)
        {
            // In Edit mode the tab int indexes both arrays, so it has to stay within their two
            // slots.
            this.SelectTab((GiantTowerTabType)selectType, false, m_idsSelected[selectType], m_UsedPlants[selectType]);
		}
		else
        {
            this.SelectTab((GiantTowerTabType)selectType, false);
        }
    }


    // 탭 변경
    void SelectTab(GiantTowerTabType tabType, bool isForced, int idSelected =0,Dictionary<int,int> usedPlants= null)
    {
        // A user tap on the current tab does nothing. A forced open goes on to reset the pages.
        if (this.m_CurrentTabType == tabType && isForced == false)
        {
            return;
        }
        int intTabType = (int)tabType;
        // The old page is hidden before the new one is shown. With the same tab both refer to one
        // page, so it ends up active.
        this.m_TabPageObjs[(int)this.m_CurrentTabType].SetActive(false);
        this.m_TabPageObjs[intTabType].SetActive(true);

        this.m_CurrentTabType = tabType;
        // onChangeTab fires only for user tab presses, not for opens.
        if (isForced == false && this.onChangeTab != null)
        {
            this.onChangeTab(intTabType);
        }
        switch (this.m_CurrentTabType)
        {
        case GiantTowerTabType.Giant:
            if (this.m_isOpenedGiant == false)
            {
                    this.m_GiantListHandler.Open(m_SelectMode, idSelected, usedPlants);
                this.m_isOpenedGiant = true;
            }
            break;
        case GiantTowerTabType.Tower:
            if (this.m_isOpenedTower == false)
            {
                this.m_TowerListHandler.Open(m_SelectMode, idSelected, usedPlants);
                this.m_isOpenedTower = true;
            }
			else if(m_SelectMode == GiantTowerSelectMode.Edit)
            {
                this.m_TowerListHandler.ChangeOpen(idSelected, usedPlants);
            }
            break;
        }
    }
}
