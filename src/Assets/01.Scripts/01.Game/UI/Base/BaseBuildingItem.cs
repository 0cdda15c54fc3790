/*
 * Shows a base building's lock state and gates its button on it. Start reads the unlock flag,
 * hooks the button's run-check only while the building is still locked, registers for the player
 * data field that can unlock it and writes the unlock level text. Each data update then re-reads
 * the flag and toggles the lock overlay, and OnDestroy removes the hook and the registration.
 */
using UnityEngine;

public class BaseBuildingItem : MonoBehaviour, IPlayerDataField
{
	[SerializeField] protected BUILDING m_IDBuilding = default(BUILDING);
	public BUILDING idBuilding => m_IDBuilding;
	
	[SerializeField] protected STButton m_Btn = null;
	[SerializeField] protected GameObject m_LockObject = null;
	[SerializeField] protected GameObject m_OpenedEffect = null;
	[SerializeField] protected STText m_EnableLvText = null;
	[SerializeField] protected STEffectItem m_ShowSelectEffectItem = null;

	private bool m_IsUnlock = false;
	
	protected virtual void Start()
	{
		CheckUnlock();

		if (!m_IsUnlock)
		{
			m_Btn.isCheckRunEnableFunc += OnCheckButtonRunEnable;
		}

		PlayerDataStore.RegisterCallback(GetPlayerDataFieldType(), this);
		m_EnableLvText.text = Datatable.Inst.GetUnlockBuildingLevelString((int)m_IDBuilding);
	}

	protected virtual void OnDestroy()
	{
		m_Btn.isCheckRunEnableFunc -= OnCheckButtonRunEnable;
		PlayerDataStore.UnregisterCallback(GetPlayerDataFieldType(), this);
	}

	public virtual void UpdateData(PlayerDataFieldType type, string data)
	{
		UpdateUI();
	}

	public void ShowSelectEffect(bool isShow)
	{
		m_ShowSelectEffectItem.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Returning false blocks the button's action; while locked, the touch message about the unlock
	/// requirement is shown first.
	/// </summary>
	private bool OnCheckButtonRunEnable()
	{
		if (!m_IsUnlock)
		{
			GlobalSystemRewardMsgHandler.instance.ShowMessage(Datatable.Inst.GetUnlockBuildingLevelTouchString((int)m_IDBuilding));
		}
		
		return m_IsUnlock;
	}

	private void UpdateUI()
	{
		CheckUnlock();
		m_LockObject.SetActive(!m_IsUnlock);
	}

	private void CheckUnlock()
	{
		m_IsUnlock = Datatable.Inst.IsUnlockBuilding((int)m_IDBuilding);

		if(m_OpenedEffect == null)
		{
			return;
		}

		switch(m_IDBuilding)
		{
			case BUILDING.GUILD_BASE:
				m_OpenedEffect.SetActive(m_IsUnlock && AccountDataStore.instance.IsOnGuildMembership());
				break;
			default:
				m_OpenedEffect.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// The hall is watched through player level, the guild base through guild membership, and every
	/// other building through hall level.
	/// </summary>
	private PlayerDataFieldType GetPlayerDataFieldType()
	{
		switch(m_IDBuilding)
		{
			case BUILDING.HALL: 
				return PlayerDataFieldType.PlayerLv;
			case BUILDING.GUILD_BASE: 
				return PlayerDataFieldType.GuildMembership;
			default: 
				return PlayerDataFieldType.HallLv;
		}
	}
}
