/*
 * Drives achievements through broadcast CompleteAchievement messages and checks the notice, its
 * fade, the score and the Tab list. A second case shows that unknown names and repeats are
 * ignored.
 */
using StandIn;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	[Fact]
	public void CompletedAchievementShowsFadesScoresAndIsListed()
	{
		Play.Start();
		Host.SendToAll("CompleteAchievement", "Mover");
		Host.Step();
		Assert.True(Play.Shows("guitext Mover"));
		Assert.True(Play.Shows("guitext Moved a block with your mind"));
		Assert.True(Play.Shows("guitexture achievement-background"));
		Assert.Equal(20, Play.Find<AchievementController>("Game").GetScore());
		// At 3.5 s the notice is partly faded; by 4.1 s its text is no longer drawn and its object
		// is destroyed.
		Host.Run(3.5f);
		var notice = Play.Find<GUITexture>("Mover Notification");
		Assert.InRange(notice.color.a, 0.01f, 0.4f);
		Host.Run(0.6f);
		Assert.False(Play.Shows("guitext Mover"));
		Assert.Null(GameObject.Find("Mover Notification"));
		Host.Press(KeyCode.Tab);
		Assert.True(Play.Shows("window Completed Achievements"));
		Assert.True(Play.Shows("label Mover"));
		Assert.True(Play.Shows("label Moved a block with your mind"));
	}

	[Fact]
	public void UnknownOrRepeatedNameChangesNothing()
	{
		Play.Start();
		var controller = Play.Find<AchievementController>("Game");
		// "Nobody" matches nothing and the second "Zen" is a repeat, so only one completion, one
		// fading notice and Zen's 30 points remain.
		Host.SendToAll("CompleteAchievement", "Nobody");
		Host.SendToAll("CompleteAchievement", "Zen");
		Host.SendToAll("CompleteAchievement", "Zen");
		Host.Step();
		Assert.Equal(30, controller.GetScore());
		Assert.Single(controller.completedAchievements);
		Assert.Single(Object.FindObjectsOfType(typeof(NotificationFade)));
	}
}
