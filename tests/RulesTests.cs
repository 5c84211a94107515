/*
 * The rules the garage, shop and stage screens rest on (MainManager): purchases against gold,
 * stage clear stars and their reward points, the present reward cycle and continue prices.
 */
using Xunit;

public class RulesTests
{
	/// <summary>
	/// Runs the game for five seconds so MainManager is set up, then hands back its singleton.
	/// </summary>
	static MainManager Start()
	{
		new GameRun().Do("wait 5");
		return MainManager.Instance;
	}

	/// <summary>
	/// Adds the difference from the current gold, which is negative when lowering: going from 1000
	/// to 199 adds -801.
	/// </summary>
	static void SetGold(MainManager main, int gold) => main.AddGold(gold - main.GetUserGold());

	[Fact]
	public void ItemNeedsItsFullPriceAndAKnownIndex()
	{
		MainManager main = Start();
		SetGold(main, 199);
		Assert.False(main.BuyItem(0));
		// The failed buy leaves item 0 at the 3 a fresh start holds.
		Assert.Equal(3, main.GetItem(0));

		SetGold(main, 200);
		Assert.True(main.BuyItem(0));
		// Item 0 costs 200: gold 200 drops to 0 and the count goes from 3 to 4.
		Assert.Equal(0, main.GetUserGold());
		Assert.Equal(4, main.GetItem(0));

		SetGold(main, 1000);
		// Index 1 is refused even with 1000 gold, and no gold is taken.
		Assert.False(main.BuyItem(1));
		Assert.Equal(1000, main.GetUserGold());
	}

	[Fact]
	public void CarIsBoughtOnceWithEnoughGoldAndOnlyOwnedCarsAreUsed()
	{
		MainManager main = Start();
		SetGold(main, 499);
		Assert.False(main.BuyCar(1));
		Assert.False(main.SetCarIndex(1));

		SetGold(main, 500);
		Assert.True(main.BuyCar(1));
		Assert.Equal(0, main.GetUserGold());
		SetGold(main, 1000);
		// A car already owned cannot be bought again, and no gold is taken.
		Assert.False(main.BuyCar(1));
		Assert.Equal(1000, main.GetUserGold());
		Assert.True(main.SetCarIndex(1));
		Assert.Equal(1, main.GetCarIndex());
	}

	[Fact]
	public void StageClearKeepsBestStarsAndPaysPointsForNewOnes()
	{
		MainManager main = Start();
		// Each clear pays 10 points plus 10 for each star above the stage's best: 2 new stars pay
		// 30, a worse replay pays 10 and keeps 2 stars, raising to 3 pays 20, and a new stage with
		// 3 pays 40, for 100 in all.
		Assert.Equal(30, main.ClearStage(1, 2));
		Assert.Equal(10, main.ClearStage(1, 1));
		Assert.Equal(2, main.GetStageStar(1));
		Assert.Equal(20, main.ClearStage(1, 3));
		Assert.Equal(40, main.ClearStage(2, 3));
		Assert.Equal(6, main.GetTotalStar());
		Assert.Equal(100 % 120, main.GetRewardPresentScore());
	}

	[Fact]
	public void PresentRewardsComeAtEachStepAndTheCycleWraps()
	{
		MainManager main = Start();
		int gold = main.GetUserGold();
		main.AddRewardPresentScore(40);
		Assert.Equal(gold + 50, main.GetUserGold());
		Assert.Equal(4, main.GetItem(0));

		main.AddRewardPresentScore(90);
		Assert.Equal(gold + 50 + 100 + 150, main.GetUserGold());
		Assert.Equal(4 + 1 + 2, main.GetItem(0));
		Assert.Equal(10, main.GetRewardPresentScore());

		main.AddRewardPresentScore(10);
		Assert.Equal(gold + 350, main.GetUserGold());
	}

	[Fact]
	public void ContinuePriceRisesThenStaysAndNeedsTheGold()
	{
		MainManager main = Start();
		// The price is 100 times one more than the count, capped at 300 from the third continue
		// on.
		Assert.Equal(new[] { 100, 200, 300, 300 }, new[] { main.ContinueGold(0), main.ContinueGold(1), main.ContinueGold(2), main.ContinueGold(5) });

		SetGold(main, 199);
		Assert.False(main.ContinueGame(1));
		Assert.Equal(199, main.GetUserGold());
		SetGold(main, 200);
		Assert.True(main.ContinueGame(1));
		Assert.Equal(0, main.GetUserGold());
	}
}
