/*
 * Shows the enchant material cores chosen so far as a scrolling list with a "count / max" label.
 * Show fills the list, and AddMaterialCore and RemoveMaterialCore keep it in step while it is
 * visible. Clicking a row removes it and forwards the row to the owner. When the list becomes
 * empty, the panel hides itself, which fires the owner's hide callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CoreEnchantMaterialInfoItem : MonoBehaviour
{
    [SerializeField] private STScrollRect m_ScrollRect;
    [SerializeField] private STText m_MaterialCoreCountText;
    [SerializeField] private CoreListItem m_CoreListItemPrefab;

    /// <summary>
    /// Kept by reference and read by index inside the row factory, so it must stay valid while rows
    /// are being built.
    /// </summary>
    private List<int> m_MaterialCores;

    private Action m_OnHide = null;
    private Action<CoreListItem> m_OnClickCoreListItem = null;
    private Action<CoreListItem> m_OnLongClickCoreListItem = null;

    public CoreEnchantMaterialInfoItem Show(int idBaseCore, List<int> materialCores)
    {
        gameObject.SetActive(true);
        m_MaterialCores = materialCores;
        m_ScrollRect.Clear();
        // Registers one row per material id; the factory builds each row from the core data,
        // tagged with the base core id for the enchant-material display.
        m_ScrollRect.AddRange(m_MaterialCores.Count, (index) =>
        {
            return m_ScrollRect.GetReuseItem<CoreListItem>(m_CoreListItemPrefab).SetData(AccountDataStore.instance.GetCoreData(m_MaterialCores[index]), CoreListType.CoreEnchantMaterial, idBaseCore)
                               .SetOnClickItem(OnClickCoreListItem)
                               .SetOnLongClickItem(OnLongClickCoreListItem);
        });
        UpdateCountText();
        return this;
    }

    public CoreEnchantMaterialInfoItem SetOnHide(Action onHide)
    {
        m_OnHide = onHide;
        return this;
    }

    /// <summary>
    /// The early return stops a second Hide from clearing again or firing m_OnHide twice.
    /// </summary>
    public CoreEnchantMaterialInfoItem Hide()
    {
        if (gameObject.activeInHierarchy == false)
        {
            return this;
        }

        m_ScrollRect.Clear();
        gameObject.SetActive(false);
        if (m_OnHide != null)
        {
            m_OnHide();
        }

        return this;
    }

    /// <summary>
    /// Ignored while the panel is hidden, so material changes made then never reach this list until
    /// the next Show.
    /// </summary>
    public CoreEnchantMaterialInfoItem AddMaterialCore(int idBaseCore, int idMaterialCore)
    {
        if (gameObject.activeInHierarchy == false)
        {
            return this;
        }

        m_ScrollRect.GetReuseItem<CoreListItem>(m_CoreListItemPrefab).SetData(AccountDataStore.instance.GetCoreData(idMaterialCore), CoreListType.CoreEnchantMaterial, idBaseCore)
                    .SetOnClickItem(OnClickCoreListItem)
                    .SetOnLongClickItem(OnLongClickCoreListItem);
        UpdateCountText();

        return this;
    }

    public CoreEnchantMaterialInfoItem RemoveMaterialCore(int materialCore)
    {
        if (gameObject.activeInHierarchy == false)
        {
            return this;
        }

        // Removes only the first row whose core id matches, then stops, because removal shifts the
        // indices of the rows after it.
        for (var index = 0; index < m_ScrollRect.count; index++)
        {
            var remainCoreListItem = (CoreListItem)m_ScrollRect[index];
            if (remainCoreListItem.coreData.idCore == materialCore)
            {
                m_ScrollRect.Remove(m_ScrollRect[index]);
                break;
            }
        }
        UpdateCountText();
        // Closing on empty also fires m_OnHide, so the owner learns when the last material is
        // gone.
        if (m_ScrollRect.count < 1)
        {
            Hide();
        }
        return this;
    }

    public CoreEnchantMaterialInfoItem SetOnClickCoreListItem(Action<CoreListItem> onClickCoreListItem)
    {
        m_OnClickCoreListItem = onClickCoreListItem;
        return this;
    }

    public CoreEnchantMaterialInfoItem SetOnLongClickCoreListItem(Action<CoreListItem> onLongClickCoreListItem)
    {
        m_OnLongClickCoreListItem = onLongClickCoreListItem;
        return this;
    }


    public void OnClickCloseButton()
    {
        Hide();
    }

    private void UpdateCountText()
    {
        // The label turns to the warning colour once the count reaches the cap: with a cap of 10,
        // nine rows show "9 / 10" in the normal colour and ten show "10 / 10" in the warning
        // colour.
        m_MaterialCoreCountText.color = m_ScrollRect.count < Datatable.Inst.settingData.CoreMaxEnchantMaterial ? GlobalDataStore.Inst.GetGameColor(ColorType.Normal) : GlobalDataStore.Inst.GetGameColor(ColorType.Warning);
        m_MaterialCoreCountText.text = Giant.Util.GetStringBuilder().AppendFormat("{0} / {1}", m_ScrollRect.count, Datatable.Inst.settingData.CoreMaxEnchantMaterial).ToString();
    }

    private void OnClickCoreListItem(CoreListItem item)
    {
        // The row is removed and the count updated before the owner's callback runs, so the
        // callback sees the reduced list.
        m_ScrollRect.Remove(item);
        UpdateCountText();
        if (m_OnClickCoreListItem != null)
        {
            m_OnClickCoreListItem(item);
        }

        if (m_ScrollRect.count <= 0)
        {
            Hide();
        }
    }

    private void OnLongClickCoreListItem(CoreListItem item)
    {
        if (m_OnLongClickCoreListItem != null)
        {
            m_OnLongClickCoreListItem(item);
        }
    }
}
