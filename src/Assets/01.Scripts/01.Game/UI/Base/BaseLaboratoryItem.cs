/*
 * On enable, if a research upgrade with a nonzero skill id exists, shows the shared working icon
 * over this object using the upgrade's time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseLaboratoryItem : MonoBehaviour
{

	private void OnEnable()
	{
		UpdateUI();
	}

	private void UpdateUI()
	{
		if (AccountDataStore.instance.baseData.researchUpgrade == null || AccountDataStore.instance.baseData.researchUpgrade.idResearchSkill == 0)
		{
			return;
		}

		BasePanel.instance.baseWorkingIconLinker.ShowWorkingIcon(transform, AccountDataStore.instance.baseData.researchUpgrade.time);
	}
}
