/*
 * Activates the slot and shows each assigned-hero info linker for the NPC, passing each one its
 * array index and the same change callback.
 */
using UnityEngine;

public class NPCSlotItem : MonoBehaviour
{
    [SerializeField] private NPCAssignHeroInfoLinker[] m_NPCAssignHeroInfoLinker = null;

    public void Show(int idNPC, System.Action onChangeAssign)
    {
        gameObject.SetActive(true);

        for(int i = 0; i < m_NPCAssignHeroInfoLinker.Length; ++i) {
            m_NPCAssignHeroInfoLinker[i].Show(idNPC, i).SetOnChangeAssign(onChangeAssign);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
