/*
 * Sets a slot marker for a target guild: the image shows while slotIndex is at most
 * totalSlotCount, the number while it is at most liveSlotCount. With 5 total and 3 live, slot 4
 * shows the image only and slot 6 shows neither.
 */
using UnityEngine;

public class GuildGiantNumberListItem : MonoBehaviour
{
	[SerializeField] private STImage m_NumberImage;
	[SerializeField] private STText m_NumberText;

	public void SetData(string idTargetGuild, int slotIndex)
	{
		var data = AccountDataStore.instance.guildBattleTargetDic[idTargetGuild];

		if (slotIndex < data.totalSlotCount + 1)
		{
			m_NumberImage.gameObject.SetActive(true);
		}
		else
		{
			m_NumberImage.gameObject.SetActive(false);
		}

		if (slotIndex < data.liveSlotCount + 1)
		{
			m_NumberText.text = slotIndex.ToString();
		}
		else
		{
			m_NumberText.text = string.Empty;
		}
	}
}
