/*
 * Drives one region entry on the exploration map from table and account data. InitData sets the
 * entry to Normal, Lock or Disable and shows the matching child object and grayscale level.
 * UnlockAnimation asks the server to open the region's first search area, and on success fades the
 * grayscale out and switches to Normal. OnClickArea acts on whichever state InitData or the unlock
 * last set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExplorationEnterAreaItem : ExplorationEnterItem
{
    [System.Flags]
    private enum State
    {
        None    = 0,
        Normal  = 1 << 0,
        Lock    = 1 << 1,
        /// <summary>
        /// Disable has the value 3, which equals Normal | Lock, but the switch in OnClickArea
        /// compares exact values, so each case matches only its own state.
        /// </summary>
        Disable = 3,
    }

    #region SerializeField
    [SerializeField]
    private GameObject  m_DisableObject     = null;
    [SerializeField]
    private GameObject  m_LockObject        = null;
    [SerializeField]
    private GameObject  m_NormalObject      = null;
    [SerializeField]
    private STAnimationItem  m_UnlockAnimationItem   = null;
    [SerializeField]
    private GameObject  m_AllClearObject      = null;
    #endregion


    /// <summary>
    /// Stays None until InitData runs, so clicks before that do nothing.
    /// </summary>
    private State       m_State             = State.None;

    private int         m_Difficulty        = 0;
    private Image       m_RegionImage       = null;

    private Datatable.Search_Region m_RegonData = null;

    public override void UpdateAreaData(int  difficulty)
    {
        InitData(difficulty);
    }

    public override void UnlockAnimation(System.Action onComplete, System.Action<object> onFail)
    {
        DoUnlockArea(onComplete, onFail);
    }

    /// <summary>
    /// The image's material is copied so that the grayscale changes below affect only this image,
    /// not every image sharing the original material.
    /// </summary>
    public void SetRegionImage(Image RegionImage)
    {
        m_RegionImage = RegionImage;
        if (m_RegionImage.material != null)
        {
            m_RegionImage.material = GameObject.Instantiate(m_RegionImage.material);
        }
    }

    private void InitData(int difficulty)
    {
        m_Difficulty = difficulty;

        // Reset first so a region with no table data for this difficulty keeps m_IdSearch at 0
        // rather than the previous difficulty's ID.
        m_IdSearch = 0;
        m_RegonData = Datatable.Inst.GetSearchRegionData(m_Id, difficulty);
        if (m_RegonData != null)
        {
            m_IdSearch = m_RegonData.ID;
        }

        m_State = State.None;

        m_AreaNameText.text = AL.Util.StringFormat("{0}.{1}", m_Id, Datatable.Inst.GetRegionName(m_IdSearch));

        // For example, m_Id 3 gives text index 2203 and the icon at REGION_ICON_SPRITE_PREFIX + 2,
        // so region 1 uses the prefix entry itself.
        int RegionNameTextIndex = 2200 + m_Id;
        Sprite IconSprite = m_WorldMapSpriteSet.GetSprite((SpriteType)((int)SpriteType.REGION_ICON_SPRITE_PREFIX + m_Id - 1));
        InitEnterButton(RegionNameTextIndex, IconSprite, AccountDataStore.instance.IsExistCurrentArea(m_IdSearch));

        // Checks run in order: an area the account already has in the region wins over the unlock
        // check, and any region that fails both is disabled.
        if (AccountDataStore.instance.IsExistArea_With_IdSearchRegion(m_IdSearch))
        {
            SetNormal();
        }
        else if (AccountDataStore.instance.IsPossibleUnlockRegion(m_IdSearch))
        {
            SetLock();
        }
        else
        {
            SetDisable();
        }
    }

    private void SetNormal()
    {
        // "_EffectAmount" is 0 in the Normal state and 1 in the Lock and Disable states.
        RegionImageGrayScale(0f);
        m_DisableObject.SetActive(false);
        m_LockObject.SetActive(false);
        m_NormalObject.SetActive(true);
        m_AllClearObject.SetActive(AccountDataStore.instance.IsAllClearRegion(m_IdSearch));
        InitExploringObject(AccountDataStore.instance.IsCurrentIDSearchRegieon(m_IdSearch));

        m_State = State.Normal;
    }

    private void RegionImageGrayScale(float val)
    {
        if (m_RegionImage != null)
        {
            m_RegionImage.material.SetFloat("_EffectAmount", val);
        }
    }
    private void SetLock()
    {
        RegionImageGrayScale(1f);
        m_DisableObject.SetActive(false);
        m_LockObject.SetActive(true);
        m_NormalObject.SetActive(false);
        m_AllClearObject.SetActive(false);
        m_State = State.Lock;
    }

    private void SetDisable()
    {
        RegionImageGrayScale(1f);
        m_DisableObject.SetActive(true);
        m_LockObject.SetActive(false);
        m_NormalObject.SetActive(false);
        m_AllClearObject.SetActive(false);
        m_State = State.Disable;
    }

    #region Unlock Area
    private void DoUnlockArea(System.Action onComplete, System.Action<object> onFail)
    {
        // The region is opened by requesting its first search area; the result arrives through the
        // callbacks below, not on return.
        int id_search = GameExtends.GetFirst_SearchArea(m_RegonData); 

        GiantHandler.Inst
            .doOpenArea(id_search)
            .SetSuccessAction(() =>
            {
                PlayUnlockAnimation(onComplete);
            })
            .SetFailureAction((error)=>
            {
                if (onFail != null)
                {
                    onFail(error);
                }
            });
    }

    private void PlayUnlockAnimation(System.Action onComplete)
    {
        // Tweens the effect from 1 to 0 over 0.5 seconds. SetNormal then sets it to 0 again and
        // refreshes the child objects and the state before the caller is told.
        DOVirtual.Float(1f, 0f, 0.5f, (value) =>
        {
            RegionImageGrayScale(value);
        }).OnComplete(() =>
        {
            SetNormal();
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
    #endregion

    private void ShowDisableMessage()
    {
        string message = string.Empty;
        // Difficulty 0 uses the normal limit, any other value the hard one. For example, with
        // OpenedRegionNormal 5, region 6 on difficulty 0 shows the not-ready text.
        if (Datatable.Inst.dtSearch_Region.ContainsKey(m_IdSearch) == false || m_Id > (m_Difficulty == 0 ? Datatable.Inst.settingData.OpenedRegionNormal : Datatable.Inst.settingData.OpenedRegionHard))
        {
            message = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AREA_NOT_READY_MODE);
        }
        else
        {
            // The message names the previous region (m_Id - 1); if it has no data for this
            // difficulty, the not-ready text is used instead.
            Datatable.Search_Region checkRegionData = Datatable.Inst.GetSearchRegionData(m_Id - 1, m_Difficulty);
            if(checkRegionData == null)
            {
                message = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_AREA_NOT_READY_MODE);
            }
            else
            {
                message = Datatable.Inst.GetUIText(UITextEnum.LOBBY_MAIN_REGION_DISABLE_MODE, checkRegionData.Name);
            }
        }

        GlobalSystemRewardMsgHandler.instance.ShowMessage(message);
    }

    public override void OnClickArea()
    {
        switch(m_State)
        {
            case State.Normal:
                CallOnClickAction();
                break;

            // A locked region does nothing on click.
            case State.Lock:
                break;

            case State.Disable:
                ShowDisableMessage();
                break;

            default:
                break;
        }
    }
}
