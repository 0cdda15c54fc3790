using UnityEngine;
using Xunit;

namespace GameTests
{
	// The popups every job opens: shown through their manager, closed by the back key with the hide
	// action called, and the same popup shown again the next time.
	[Collection("Player")]
	public class PopupTests
	{
		[Fact]
		public void APopupClosesOnTheBackKeyAndIsShownAgainFromTheSamePrefab()
		{
			using (GameWorld world = GameWorld.StartToLobby())
			{
				NoticeMainPopup prefab = PlayerHost.CreatePrefab<NoticeMainPopup>();
				bool hidden = false;
				NoticeMainPopup popup = GlobalPopupManager.Inst.ShowPopup(prefab).SetHidePopupAction(() => hidden = true);
				world.RunUntil(() => popup.isShow);

				PlayerHost.PressKey(KeyCode.Escape);
				world.RunUntil(() => hidden);
				Assert.False(popup.isShow);
				Assert.False(popup.gameObject.activeSelf);

				Assert.Same(popup, GlobalPopupManager.Inst.ShowPopup(prefab));
				world.RunUntil(() => popup.isShow);
			}
		}
	}
}
