using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartShowsTheShowroomWithTheDailyReward()
	{
		using (Play play = new Play())
		{
			Assert.True(play.IsOpen("initialPanel"));
			Assert.True(play.IsOpen("dailyRewardPanel"));
			play.Click("DoDailyReward");
			Assert.Equal("100", play.Label("totalCoins"));
			play.Restart();
			Assert.False(play.IsOpen("dailyRewardPanel"));
			Assert.Equal("100", play.Label("totalCoins"));
		}
	}
}
