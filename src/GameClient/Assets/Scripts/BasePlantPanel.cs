/*
 * Lets the player assign one giant and up to three towers to the plant selected in the base panel.
 * Choices are held as pending socket ids and sent in a single mount request only when the panel is
 * left with changes. ShowPanel loads the plant, builds maps from each giant or tower id to the
 * plant that uses it, and calls UpdateControls to fill the slots and pick a default tower slot.
 * Slot clicks enter edit mode, which slides the detail view aside and opens the pooled list. List
 * picks come back through OnSelectItem, which may confirm before ChangeGiant or ChangeTower update
 * the maps and slots.
 */
using System.Collections.Generic;
using DG.Tweening;
using STDOTweenExtensions;
using UnityEngine;
using UnityEngine.UI;

public class BasePlantPanel : Panel
{
    /// <summary>
    /// Scale given to the tower items created inside the tower slots.
    /// </summary>
    private const float TOWERLISTITEM_SCALE = 0.7f;

    [SerializeField] private GameObject m_GiantAndTowerListPrefab;
    [SerializeField] private Transform m_GiantAndTowerListParentTransform;

    [SerializeField] private GameObject m_Obj_EditMode;
    [SerializeField] private Transform m_Tr_Detail;

    [SerializeField] private SpriteSet m_BGSpriteSet;
    [SerializeField] private STImage m_BGImage;

    [SerializeField] private UICharacterViewHandler m_GiantViewHandler;
    [SerializeField] private GameObject m_Obj_EmptyGiant;

    /// <summary>
    /// These arrays, and the tower slot buttons, are indexed by tower slot; the loops here assume
    /// three slots.
    /// </summary>
    [SerializeField] private Transform[] m_Trs_EmptyTower;
    [SerializeField] private Image[] m_Imgs_TowerState;
    [SerializeField] private Text[] m_Texts_TowerEnableHallLv;

    [SerializeField] private GameObject m_TowerListItemPrefab;
    [SerializeField] private Button[] m_Btns_TowerSlot;
    [SerializeField] private Transform m_Tr_EmptyTowerSelectFrame;

    [SerializeField] private SpriteSet m_IconStateSpriteSet;


    private GiantAndTowerList m_GiantAndTowerList;
    private BasePlantItem m_SelectedItem;

    private GiantPlantData m_PlantData;

    private bool m_isEditMode;

    /// <summary>
    /// m_curGiantSocket is the giant id loaded from the plant data, and m_newGiantSocket is the
    /// pending one set by UpdateGiantSlot; CheckNeedMountPlant compares the two.
    /// </summary>
    private int m_curGiantSocket;
    private int m_newGiantSocket;

    /// <summary>
    /// Loaded versus pending tower ids per slot, where 0 means an empty slot.
    /// </summary>
    private int[] m_curTowerSocketIds = new int[3];
    private int[] m_newTowerSockets = new int[3];

    /// <summary>
    /// Index of the slot that tower list picks go to, or -1 when no slot is unlocked.
    /// </summary>
    private int m_SelectedTowerSlotIndex;

    /// <summary>
    /// Maps a giant or tower id to the id of the plant using it, including this panel's pending
    /// changes, so the list can mark used items.
    /// </summary>
    private Dictionary<int, int> m_dicUsedPlantByGiant = new Dictionary<int, int>();
    private Dictionary<int, int> m_dicUsedPlantByTower = new Dictionary<int, int>();


    private TowerListItem[] m_TowerItems;
    /// <summary>
    /// Local x of each slot button, used to move the shared empty-slot select frame onto a slot.
    /// </summary>
    private float[] m_TowerSlotPosXs = new float[3];

    #region UNITY_FUNCTIONS

    protected override void Awake()
    {
        base.Awake();

        m_TowerItems = new TowerListItem[m_Trs_EmptyTower.Length];

        for(int i = 0; i < 3; i++ )
        {
            m_TowerSlotPosXs[i] = m_Btns_TowerSlot[i].transform.localPosition.x;
        }

        // Starting as true makes the SetEditMode(false, ...) call in ShowPanel pass its equality
        // check, so the edit UI is actually hidden and the detail view reset.
        m_isEditMode = true;
    }

    #endregion

    #region LIFECYCLE

    /// <summary>
    /// Returns true when the back press was handled here (edit mode left or a mount request sent),
    /// and false once the panel has simply been closed.
    /// </summary>
    public override bool OnCallByBackButtonManager()
    {
        if (CheckMountPlant())
            return true;

        return false;
    }
    protected override void Show(params object[] values)
    {
        ShowPanel();

        CompleteShowAnimation();
    }

    private void ShowPanel()
    {
        // Reuses the list if it still exists; it must exist before SetMode is called at the end of
        // this method.
        MakeGiantAndTowerList();
        SetEditMode(false, GiantTowerTabType.Max, -1);

        m_SelectedItem = BasePanel.instance.GetSelectedItem();
        m_PlantData = m_SelectedItem.GetPlantData();

        Datatable.BaseBuilding selectedItemData = m_SelectedItem.GetDtBaseBuilding();

        RESOURCE resourceType = m_PlantData.idResource;
        // Background is picked by offset from the first plant room sprite: resource 1 gives
        // Room_01, resource 2 the next enum entry, and so on.
        m_BGImage.sprite = m_BGSpriteSet.GetSprite((SpriteType)((int)SpriteType.scene_Inbase_Ui_Plant_Room_01 + (int)resourceType - 1));

        HudManager.inst.SetTitle(selectedItemData.Name);

        m_dicUsedPlantByGiant.Clear();
        m_dicUsedPlantByTower.Clear();

        // Each giant or tower id is expected on at most one plant, since Dictionary.Add throws on
        // a repeated key.
        foreach (var plant in AccountDataStore.instance.GetAllPlantData())
        {
            if (plant.giantSocket > 0)
                m_dicUsedPlantByGiant.Add(plant.giantSocket, plant.idPlant);

            foreach (var kv in plant.towerSocket)
            {
                int idTower = kv.Value;
                if (idTower > 0)
                    m_dicUsedPlantByTower.Add(idTower, plant.idPlant);
            }
        }

        UpdateControls(selectedItemData);

        // Passes the selected slot's pending tower id, or 0 when no slot is selectable.
        m_GiantAndTowerList.SetMode(GiantTowerSelectMode.Edit, m_SelectedItem.GetPlantData().idPlant, m_newGiantSocket, m_dicUsedPlantByGiant, m_SelectedTowerSlotIndex < 0 ? 0 : m_newTowerSockets[m_SelectedTowerSlotIndex], m_dicUsedPlantByTower);
    }

    protected override void Hide(params object[] values)
    {
        HidePanel();

        CompleteHideAnimation();
    }

    private void HidePanel()
    {
        m_GiantViewHandler.Close();

        RemoveGiantAndTowerList();
    }
    #endregion

    /// <summary>
    /// Only the Giant and Tower tabs open a list; any other type, such as Max, does nothing.
    /// </summary>
    private void OpenQuickListInfo(GiantTowerTabType type, int idSocket)
    {
        switch(type)
        {
            case GiantTowerTabType.Giant:
                m_GiantAndTowerList.OpenGiantList(idSocket, m_SelectedItem.GetPlantData().idPlant, m_dicUsedPlantByGiant);
                break;
            case GiantTowerTabType.Tower:
                m_GiantAndTowerList.OpenTowerList(idSocket, m_SelectedItem.GetPlantData().idPlant, m_dicUsedPlantByTower);
                break;
        }
    }

    private void UpdateControls(Datatable.BaseBuilding baseBuilding)
    {
        int hallLv = PlayerDataStore.PlayerData.HallLv;

        int[] towerEnableHallLvList = new int[] {
            baseBuilding.TowerEnableHallLevel_0,
            baseBuilding.TowerEnableHallLevel_1,
            baseBuilding.TowerEnableHallLevel_2,
        };

        // UpdateGiantSlot also sets m_newGiantSocket to the same id, so no change is pending right
        // after loading.
        m_curGiantSocket = m_PlantData.giantSocket;
        UpdateGiantSlot(m_PlantData.giantSocket);

        // Default slot is the first unlocked empty slot, else the first unlocked slot, else -1.
        // Example: hall level 5, required levels 1, 3, 7 and towers 12, 0, 0 select slot 1; with
        // towers 12, 15, 0 slot 2 is locked, so slot 0 is chosen.
        m_SelectedTowerSlotIndex = -1;
        int tempSelectSlotIndex = -1;

        for (int i = 0; i < 3; ++i)
        {
            int idTower = m_PlantData.towerSocket[i];

            m_curTowerSocketIds[i] = idTower;

            // UpdateTowerSlot writes m_newTowerSockets[i], so loaded and pending ids match after
            // this loop.
            UpdateTowerSlot(i, AccountDataStore.instance.GetTowerData(idTower), hallLv, towerEnableHallLvList[i]);

            // 장착할 수 있는 곳 중 비어 있는 슬롯을 찾는다.
            if (hallLv >= towerEnableHallLvList[i])
            {
                if (m_SelectedTowerSlotIndex < 0 && idTower <= 0)
                    m_SelectedTowerSlotIndex = i;

                if (tempSelectSlotIndex < 0)
                    tempSelectSlotIndex = i;
            }

        }

        // 비어 있는 슬롯이 없다면 첫번째 장착할 수 있는 슬롯을 선택한다.
        if (m_SelectedTowerSlotIndex < 0)
            m_SelectedTowerSlotIndex = tempSelectSlotIndex;


        if (m_SelectedTowerSlotIndex >= 0)
        {
            Vector3 pos = m_Tr_EmptyTowerSelectFrame.localPosition;
            pos.x = m_TowerSlotPosXs[m_SelectedTowerSlotIndex];

            // A filled slot is marked by highlighting its tower item; an empty one by moving the
            // select frame onto it.
            if (m_newTowerSockets[m_SelectedTowerSlotIndex] > 0)
            {
                m_TowerItems[m_SelectedTowerSlotIndex].Selected(true);
                m_Tr_EmptyTowerSelectFrame.gameObject.SetActive(false);
            }
            else
            {
                m_Tr_EmptyTowerSelectFrame.localPosition = pos;
                m_Tr_EmptyTowerSelectFrame.gameObject.SetActive(true);
            }
        }
    }

    // giant list에서 선택했을 때.
    public void OnSelectItem(GiantListItem item)
    {
        // Ignores list clicks while the panel is inactive.
        if (!gameObject.activeSelf)
            return;

        int idGiant = item.GetGiantData().idGiant;

        // 이미 어디론가에 장착된 걸 선택했을 때는 confirm 준다.
        if (item.IsUsed())
        {
            // The change happens only in the OK callback; cancelling leaves everything as it was.
            SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.BASE_PLANT_CHANGE_USED_GIANT).SetClickOKButtonAction(() =>
            {
                m_GiantAndTowerList.SelectItem(idGiant);
                ChangeGiant(idGiant);
            });
        }
        else
        {
            ChangeGiant(idGiant);
        }
    }

    /// <summary>
    /// Frees the previous pending giant in the map, then claims the new giant for this plant,
    /// overwriting any other plant's entry.
    /// </summary>
    private void ChangeGiant(int idGiant)
    {
        if (m_newGiantSocket > 0)
            m_dicUsedPlantByGiant.Remove(m_newGiantSocket);

        int idPlant = m_PlantData.idPlant;
        if (m_dicUsedPlantByGiant.ContainsKey(idGiant))
            m_dicUsedPlantByGiant[idGiant] = idPlant;
        else
            m_dicUsedPlantByGiant.Add(idGiant, idPlant);

        UpdateGiantSlot(idGiant);
    }

    // tower list에서 선택했을 때.
    public void OnSelectItem(TowerListItem item)
    {
        // A tower pick needs a selected slot to go into.
        if (!gameObject.activeSelf || m_SelectedTowerSlotIndex < 0)
            return;

        int idTower = item.GetTowerData().idTower;
        
        // 이미 어디론가에 장착된 걸 선택했을 때는 confirm 준다.
        if (item.IsUsed())
        {
            SystemPopupManager.Inst.ShowTwoButtonPopup(UITextEnum.BASE_PLANT_CHANGE_USED_TOWER).SetClickOKButtonAction(() =>
            {
                m_GiantAndTowerList.SelectItem(idTower);
                ChangeTower(m_SelectedTowerSlotIndex, item);
            });
        }
        else
        {
            ChangeTower(m_SelectedTowerSlotIndex, item);
        }
    }

    /// <summary>
    /// Example: slots hold 12, 15, 0, slot 2 is selected and tower 15 is picked. Because 15 already
    /// maps to this plant, slot 1 is cleared and 15 moves to slot 2. A tower mapped to another
    /// plant is reassigned instead, and an unused one is added.
    /// </summary>
    private void ChangeTower(int slotIndex, TowerListItem item)
    {
        int idTower = item.GetTowerData().idTower;

        if (m_newTowerSockets[slotIndex] > 0)
        {
            m_dicUsedPlantByTower.Remove(m_newTowerSockets[slotIndex]);
        }
        else
        {
            // The selected slot was empty; it is about to be filled, so the empty-slot frame is
            // hidden.
            m_Tr_EmptyTowerSelectFrame.gameObject.SetActive(false);
        }


        int idPlant = m_PlantData.idPlant;

        if (m_dicUsedPlantByTower.ContainsKey(idTower))
        {
            if (m_dicUsedPlantByTower[idTower] == idPlant)
            {
                for (int i=0; i<m_newTowerSockets.Length; ++i)
                {
                    if (m_newTowerSockets[i] == idTower)
                    {
                        UpdateTowerSlot(i, null);
                        break;
                    }
                }
            }
            else
            {
                m_dicUsedPlantByTower[idTower] = idPlant;
            }
        }
        else
        {
            m_dicUsedPlantByTower.Add(idTower, idPlant);
        }

        // Stores the pending id and shows the item highlighted, since slotIndex is the selected
        // slot.
        UpdateTowerSlot(slotIndex, item.GetTowerData());

        m_GiantAndTowerList.ChangeIDSelectItemTower(item.GetID());
    }

    public void OnClickBtn_Giant()
    {
        SetEditMode(true, GiantTowerTabType.Giant, m_newGiantSocket);
    }

    /// <summary>
    /// Clicking the already selected slot in edit mode only reopens the tower list. Any other click
    /// moves the selection: the old item is released, the new slot is highlighted or framed, and
    /// the list opens for it.
    /// </summary>
    public void OnClickBtn_Tower(int slotIndex)
    {
        if (m_isEditMode && slotIndex == m_SelectedTowerSlotIndex)
        {
            SetEditMode(true, GiantTowerTabType.Tower, m_newTowerSockets[slotIndex]);
            return;
        }

        if(m_newTowerSockets[m_SelectedTowerSlotIndex] > 0)
            m_TowerItems[m_SelectedTowerSlotIndex].Release();

        m_SelectedTowerSlotIndex = slotIndex;

        if (m_newTowerSockets[m_SelectedTowerSlotIndex] > 0)
        {
            m_TowerItems[m_SelectedTowerSlotIndex].Selected(true);
            m_Tr_EmptyTowerSelectFrame.gameObject.SetActive(false);
        }
        else
        {
            Vector3 pos = m_Tr_EmptyTowerSelectFrame.localPosition;
            pos.x = m_TowerSlotPosXs[m_SelectedTowerSlotIndex];
            m_Tr_EmptyTowerSelectFrame.localPosition = pos;
            m_Tr_EmptyTowerSelectFrame.gameObject.SetActive(true);
        }


        SetEditMode(true, GiantTowerTabType.Tower, m_newTowerSockets[slotIndex]);
    }

	private void ClosePanel()
    {
        PanelManager.inst.PopPanel(); 
    }

    /// <summary>
    /// Back order: leave edit mode first; otherwise send a mount request if anything changed, else
    /// close right away.
    /// </summary>
    private bool CheckMountPlant()
    {
        if (m_isEditMode)
        {
            SetEditMode(false, GiantTowerTabType.Max, -1);
            return true;
        }

        if (CheckNeedMountPlant())
        {
            // Closes on success, and also after the default failure handling.
            GiantHandler.Inst.doMountPlant(m_PlantData.idPlant, m_newGiantSocket, m_newTowerSockets)
                .SetSuccessAction(ClosePanel)
                .SetFailureAction((error) => GiantHandler.DefaultRequestFailure(error, ClosePanel));
            return true;
        }

        ClosePanel();
        return false;
    }

    /// <summary>
    /// True when the pending giant or any pending tower differs from what was loaded.
    /// </summary>
    private bool CheckNeedMountPlant()
    {
        if (m_curGiantSocket != m_newGiantSocket)
            return true;

        for (int i = 0; i < 3; ++i)
        {
            if (m_curTowerSocketIds[i] != m_newTowerSockets[i]) return true;
        }

        return false;
    }

    /// <summary>
    /// Both overloads of OnSelectItem subscribe here; the delegate type of each event picks the
    /// overload.
    /// </summary>
    private void MakeGiantAndTowerList()
    {
        if (m_GiantAndTowerList != null)
            return;

        m_GiantAndTowerList = GameObjectPool.Pop(m_GiantAndTowerListPrefab, false, m_GiantAndTowerListParentTransform).GetComponent<GiantAndTowerList>();

        m_GiantAndTowerList.onClickGiantListItem += OnSelectItem;
        m_GiantAndTowerList.onClickTowerListItem += OnSelectItem;
    }

    /// <summary>
    /// Unsubscribes before returning the list to the pool so a reused instance no longer calls this
    /// panel.
    /// </summary>
    private void RemoveGiantAndTowerList()
    {
        if (m_GiantAndTowerList == null)
            return;

        m_GiantAndTowerList.onClickGiantListItem -= OnSelectItem;
        m_GiantAndTowerList.onClickTowerListItem -= OnSelectItem;

        m_GiantAndTowerList.Close();
        GameObjectPool.Push(m_GiantAndTowerList.gameObject);
        m_GiantAndTowerList = null;
    }

    /// <summary>
    /// When already in the requested mode, this only reopens the list in edit mode. Otherwise it
    /// toggles the edit UI, either sliding the detail view to x 520 over 0.5 s with input blocked,
    /// or killing that tween and snapping the view back to the origin.
    /// </summary>
    private void SetEditMode(bool isEdit, GiantTowerTabType type, int idSocket)
    {
        if (m_isEditMode == isEdit)
        {
            if(isEdit)
                OpenQuickListInfo(type, idSocket);

            return;
        }

        m_isEditMode = isEdit;
        m_Obj_EditMode.SetActive(isEdit);

        if (isEdit)
        {
            m_Tr_Detail.DOLocalMoveX(520, 0.5f).SetIsBlockInputEvent(true);

            OpenQuickListInfo(type, idSocket);
        }
        else
        {
            m_Tr_Detail.DOKill();
            m_Tr_Detail.localPosition = new Vector3(0, 0, 0);
        }
    }

    // region ListItem

    private void UpdateGiantSlot(int idGiant)
    {
        // Records the pending giant; an id of 0 or less shows the empty placeholder and clears the
        // character view.
        m_newGiantSocket = idGiant;

        if (idGiant > 0)
        {
            m_Obj_EmptyGiant.SetActive(false);

            GiantGiantData giantGiantData = AccountDataStore.instance.GetGiantData(idGiant);
            m_GiantViewHandler.SetData(CHARACTER_TYPE.GIANT, idGiant, giantGiantData.level);
        }
        else
        {
            m_Obj_EmptyGiant.SetActive(true);
            ((UICharacterSubPageHandler)m_GiantViewHandler).SetData((CharListItem)null);
        }
    }

    /// <summary>
    /// A slot shows as locked only when it is empty and the hall level is below its requirement, so
    /// a mounted tower still shows in a locked slot. A locked slot gets pending id 0, its required
    /// level text, a disabled button and the lock icon.
    /// </summary>
    private void UpdateTowerSlot(int slotIndex, GiantTowerData towerData, int hallLv, int enableHallLv)
    {
        if (towerData == null && hallLv < enableHallLv)
        {
            // 레벨이 낮아서 배치 불가능한 경우.
            m_newTowerSockets[slotIndex] = 0;

            Giant.Util.SetCommonLevel(m_Texts_TowerEnableHallLv[slotIndex], enableHallLv);
            m_Texts_TowerEnableHallLv[slotIndex].gameObject.SetActive(true);

            m_Btns_TowerSlot[slotIndex].enabled = false;

            m_Trs_EmptyTower[slotIndex].gameObject.SetActive(true);

            m_Imgs_TowerState[slotIndex].sprite = m_IconStateSpriteSet.GetSprite(SpriteType.IconState_Lock_Hall);
            m_Imgs_TowerState[slotIndex].color = Color.white;
            m_Imgs_TowerState[slotIndex].gameObject.SetActive(true);

            if (m_TowerItems[slotIndex] != null)
                m_TowerItems[slotIndex].gameObject.SetActive(false);
        }
        else
        {
            UpdateTowerSlot(slotIndex, towerData);
        }

    }


    /// <summary>
    /// Unlocked path: re-enables the button and hides the level text, then shows either the tower
    /// or a plus icon on an empty slot.
    /// </summary>
    private void UpdateTowerSlot(int slotIndex, GiantTowerData towerData)
    {
        m_Texts_TowerEnableHallLv[slotIndex].gameObject.SetActive(false);

        m_Btns_TowerSlot[slotIndex].enabled = true;

        if (towerData != null)
        {
            m_newTowerSockets[slotIndex] = towerData.idTower;

            m_Trs_EmptyTower[slotIndex].gameObject.SetActive(false);
            m_Imgs_TowerState[slotIndex].gameObject.SetActive(false);

            if (m_TowerItems[slotIndex] == null)
            {
                // Created once per slot at the empty placeholder's position, under the parent
                // shared by the slot placeholders, and reused afterwards.
                GameObject go = Giant.Util.Instantiate(m_TowerListItemPrefab, m_Trs_EmptyTower[slotIndex].localPosition, Quaternion.identity, Vector3.one * TOWERLISTITEM_SCALE, m_Trs_EmptyTower[0].parent);
                m_TowerItems[slotIndex] = go.GetComponent<TowerListItem>();
            }

            m_TowerItems[slotIndex].SetTowerData(towerData);
            m_TowerItems[slotIndex].gameObject.SetActive(true);
            m_TowerItems[slotIndex].Selected(slotIndex == m_SelectedTowerSlotIndex);
        }
        else
        {
            // 빈 슬롯일 때
            m_newTowerSockets[slotIndex] = 0;

            m_Trs_EmptyTower[slotIndex].gameObject.SetActive(true);
            
            m_Imgs_TowerState[slotIndex].sprite = m_IconStateSpriteSet.GetSprite(SpriteType.IconState_Plus);
            m_Imgs_TowerState[slotIndex].color = GlobalDataStore.Inst.GetGameColor(ColorType.EmptyAdd);
            m_Imgs_TowerState[slotIndex].gameObject.SetActive(true);

            if (m_TowerItems[slotIndex] != null)
                m_TowerItems[slotIndex].gameObject.SetActive(false);
        }
    }

    // endregion
}
