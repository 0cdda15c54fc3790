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
				PlayerHost.Tap(GameWorld.MenuButton("Notice"));
				world.RunUntil(() => world.Find<NoticeMainPopup>() != null);
				bool hidden = false;
				// The hide action's flag shows the back key went through the popup's own hide
				// path, not just a deactivation.
				NoticeMainPopup popup = world.Find<NoticeMainPopup>().SetHidePopupAction(() => hidden = true);

				PlayerHost.PressKey(KeyCode.Escape);
				world.RunUntil(() => hidden);
				Assert.False(popup.isShow);
				Assert.False(popup.gameObject.activeSelf);

				PlayerHost.Tap(GameWorld.MenuButton("Notice"));
				world.RunUntil(() => popup.isShow);
				// The second tap shows the very same instance, so the popup is reused rather than
				// built again.
				Assert.Same(popup, world.Find<NoticeMainPopup>());
			}
		}
	}
}
