/*
 * Opens the base scene from a button and shows a notice dot while anything at the base needs
 * attention.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BaseButtonItem : MonoBehaviour
{
	[SerializeField] private GameObject m_NotiObject = null;
	private void OnEnable()
	{
		UpdateUI();
	}

	public void OnClickBaseButton()
	{
		// Each request starts from the previous one's success; while revenge raid info is valid
		// its result is sent first, and error "27006" still loads the scene while any other error
		// goes to the default failure handler.
		GiantHandler.Inst.doGetBase().SetSuccessAction(() => {GiantHandler.Inst.doRequestBaseRaidLog().SetSuccessAction(() => {
			if(AccountDataStore.instance.IsVaildRevengeRaidInfo())
			{
				GiantHandler.Inst.doResultRevengeRaid(false).SetSuccessAction(LoadBaseScene).SetFailureAction((error) => 
				{
					if(error.ToString() == "27006")
					{
						LoadBaseScene();
					}
					else
					{
						GiantHandler.DefaultRequestFailure(error, null);
					}
				});
			}
			else
			{
				LoadBaseScene();
			}
		});});
	}

	private void LoadBaseScene()
	{
		BaseOperatorUnit.instance.LoadLevel_Async(PlaySceneType.Base, false);
	}
	
	private void UpdateUI()
	{
		m_NotiObject.SetActive(CheckNoti());
	}

	/// <summary>
	/// Stops at the first true check; it runs only from OnEnable, so the dot is not refreshed while
	/// the button stays active.
	/// </summary>
	private bool CheckNoti()
	{
		var tempAccountDataStore = AccountDataStore.instance;
		if (tempAccountDataStore.lootingLogs.Count > 0)
		{
			return true;
		}

		if (tempAccountDataStore.hall.IsComplete())
		{
			return true;
		}

		foreach (var item in AccountDataStore.instance.plants)
		{
			var plantData = item.Value;
			// 업그레이드가 끝났거나 창고가 가득 찼을 경우 true 리턴
			if (plantData.isUpgradeComplete || plantData.isStorageFull)
			{
				return true;
			}
		}

		if (tempAccountDataStore.CheckCompleteResarch())
		{
			return true;
		}
		if (tempAccountDataStore.CheckCompleteWorkRoom())
		{
			return true;
		}

		return false;
	}
}
