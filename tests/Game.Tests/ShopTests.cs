/*
 * Tests that boot a fresh game per test and check the shop features against the saved prefs, the
 * on-screen text and what the ad and pay SDKs recorded. Each test opens a World with using, and
 * Dispose shuts the engine down when the test ends. Steps go through World.Step as text commands,
 * and values are read back through World.Show or the static prefs container. Table edits must be
 * written to a World built with boot: false before Program.Boot runs. Restart boots again on the
 * same DataPath, so whatever the earlier session saved carries over.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using AndroidDevice;
using Xunit;

/// <summary>J7-J14: start money and avatar, daily wheel, garage, buying cars, upgrades, customize, shop, video rewards.</summary>
public class ShopTests
{
	/// <summary>
	/// Reads the live prefs container each time, so a value read after a step shows that step's
	/// effect.
	/// </summary>
	static decimal Cash => PrefsManager.prefsContainer.moneyBalance;
	static decimal Gold => PrefsManager.prefsContainer.premiumBalance;
	/// <summary>
	/// Loads car n's saved info from its CarsData entry, so calls after a purchase or upgrade see
	/// the new state.
	/// </summary>
	static CarInfo Car(int n) => CarInfo.Load(CarsData.instance.cars[n]);
	/// <summary>
	/// Casts whatever World.Show returns to bool, so a path that does not give a bool throws
	/// InvalidCastException.
	/// </summary>
	static bool Active(string path) => (bool)World.Show(path);
	/// <summary>
	/// Money and premium texts joined with " / ", for example "2 000 / 20" at the start balance.
	/// </summary>
	static string Belt => UpperBelt.instance.money.text + " / " + UpperBelt.instance.premium.text;

	/// <summary>A fresh game past the policy, with the menu's LateStart done.</summary>
	static World Menu(World w = null)
	{
		// With no World passed, a new booted one is made; a passed World is expected to be booted
		// already, as in J8 after Program.Boot. PastPolicy works on the running game, not on w.
		w = w ?? new World();
		World.PastPolicy();
		return w;
	}

	/// <summary>Every wheel slot of every day gives this reward.</summary>
	static void Wheel(World w, string type, int value)
	{
		// Row 0 (the header) is kept. Every other row keeps its first tab field and gets six slots
		// of type, value and 17, then "\t5\t10". Wheel(w, "Premium", 3) turns a row starting "1\t"
		// into "1" + six copies of "\tPremium\t3\t17" + "\t5\t10".
		w.Table("DAILY_REWARD.txt", t => string.Join("\n", t.Split('\n').Select((l, i) => i == 0 ? l : l.Split('\t')[0]
			+ string.Concat(Enumerable.Range(0, 6).Select(s => "\t" + type + "\t" + value + "\t17")) + "\t5\t10")));
	}

	/// <summary>Second launch: the first saves, then a new start opens the daily wheel.</summary>
	static void SecondLaunch(World w)
	{
		// The waits give the first session time to save and the new one time to reach the menu,
		// where the wheel pane can open.
		World.Step("wait 15");
		w.Restart();
		World.Step("wait 5");
	}

	/// <summary>
	/// Does one free spin plus extra bought spins, with 11 seconds after each to let the wheel
	/// settle. Spins(1) spins twice: with the Premium 3 wheel, 20 gold becomes 26.
	/// </summary>
	static void Spins(int extra)
	{
		World.Step("call DailyRewardPane.Spin", "wait 11");
		for (int i = 0; i < extra; i++) World.Step("call DailyRewardPane.TryBuySpin", "wait 11");
	}

	/// <summary>
	/// With chooseAvatar on, the first screen stays up until an avatar is picked. A relaunch in
	/// between must not credit the 2000 cash and 20 gold a second time.
	/// </summary>
	[Fact]
	public void J7_First_launch_credits_the_start_money_once_and_keeps_the_chosen_avatar()
	{
		using var w = Menu(World.WithParameters("chooseAvatar"));
		Assert.Equal(2000, Cash);
		Assert.Equal(20, Gold);
		Assert.Equal("2 000 / 20", Belt);                           // the belt shows the credit
		Assert.True(Active("FirstScreen.pane.activeSelf"));
		SecondLaunch(w);                                            // quit before choosing: no second credit
		Assert.True(Active("FirstScreen.pane.activeSelf"));
		Assert.Equal(2000, Cash);
		World.Step("call FirstScreen.SelectBtn");                 // nothing picked yet: stays
		Assert.True(Active("FirstScreen.pane.activeSelf"));
		World.Step("call FirstScreen.SelectAvatar3", "call FirstScreen.SelectBtn");
		Assert.False(Active("FirstScreen.pane.activeSelf"));
		Assert.True(Active("MainMap.pane.activeSelf"));
		SecondLaunch(w);
		// SelectAvatar3 is saved as index 2, and start set to 1 marks the first launch as done.
		Assert.Equal(2, PrefsManager.prefsContainer.avatar);
		Assert.Equal(1, PrefsManager.prefsContainer.start);
		Assert.Equal(2000, Cash);
		Assert.Equal(20, Gold);
	}

	/// <summary>
	/// J8 spins twice: the free spin plus one bought spin, which plays video "18". Each spin pays 3
	/// gold, so 20 becomes 26.
	/// </summary>
	[Fact]
	public void J8_Daily_wheel_opens_on_the_next_launch_pays_each_spin_and_moves_the_day()
	{
		using var w = new World(boot: false);
		Wheel(w, "Premium", 3);
		Program.Boot(w.DataPath, 7);
		Menu(w);
		Assert.False(Active("DailyRewardPane.pane.activeSelf"));   // not on the first session
		SecondLaunch(w);
		Assert.True(Active("DailyRewardPane.pane.activeSelf"));
		World.Step("key Escape");                                   // no spin yet: cannot leave
		Assert.True(Active("DailyRewardPane.pane.activeSelf"));
		Spins(1);
		Assert.Equal(26, Gold);
		Assert.Equal("2 000 / 26", Belt);
		Assert.Equal(new[] { "18" }, AdSdk.videosShown);
		Assert.Equal(1, PrefsManager.prefsContainer.dailyDay);
		// dailyReward holds a date string parsed with the current culture, and it must fall on
		// today's date.
		Assert.True(DateTime.TryParse(PrefsManager.prefsContainer.dailyReward, out var day) && day.Date == DateTime.Now.Date);
		World.Step("key Escape", "wait 1");
		Assert.False(Active("DailyRewardPane.pane.activeSelf"));
		Assert.True(Active("MainMap.pane.activeSelf"));
	}

	/// <summary>
	/// Garage indices are zero-based: NextCar from car 0 reaches index 1, and three NextCar calls
	/// reach index 3. The step comments count cars from 1.
	/// </summary>
	[Fact]
	public void J9_Garage_browses_cars_and_selects_only_owned_ones()
	{
		using var w = Menu();
		World.Step("call MenuController2.ShowGarage", "wait 1");
		Assert.Equal(0, GaragePane.instance.activeCarNr);
		Assert.True(Active("GaragePane.selectedBtn.activeSelf"));
		World.Step("call GaragePane.NextCar");                      // car 2: tier 1, not owned
		Assert.True(Active("GaragePane.buyBtn.activeSelf"));
		Assert.False(Active("GaragePane.selectBtn.activeSelf"));
		World.Step("call GaragePane.NextCar", "call GaragePane.NextCar");   // car 4: tier 2 still locked
		Assert.True(Active("GaragePane.lockBelt.activeSelf"));
		Assert.False(Active("GaragePane.buyBtn.activeSelf") || Active("GaragePane.buyPremiumBtn.activeSelf"));
		// Stepping back one goes to index 2, which is bought with gold. It also becomes the active
		// car.
		World.Step("call GaragePane.PreviousCar", "call GaragePane.TryBuyCarPremium", "call MenuController2.BuyPopup2Confirm");
		Assert.Equal(2, PrefsManager.prefsContainer.activeCarNr);  // a bought car is selected
		// Two steps back lead to car 0, which is owned, so the select button shows.
		World.Step("call GaragePane.PreviousCar", "call GaragePane.PreviousCar");
		Assert.True(Active("GaragePane.selectBtn.activeSelf"));
		// The wait lets the choice of car 0 be saved before the restart. After it, car 2 must
		// still be owned.
		World.Step("call GaragePane.SelectCar", "wait 15");
		w.Restart();
		Assert.Equal(0, PrefsManager.prefsContainer.activeCarNr);
		Assert.True(Car(2).available);
	}

	/// <summary>
	/// Two NextCar calls reach index 2, whose gold price takes the balance from 20 to 5.
	/// </summary>
	[Fact]
	public void J10_Buying_a_car_debits_the_balance_saves_the_car_and_selects_it()
	{
		using var w = Menu();
		World.Step("call MenuController2.ShowGarage", "wait 1", "call GaragePane.NextCar", "call GaragePane.NextCar",
			"call GaragePane.TryBuyCarPremium");
		Assert.True(Active("MenuController2.popupBuy2.gameObject.activeSelf"));
		Assert.Equal(20, Gold);                                      // nothing paid before the confirm
		World.Step("call MenuController2.BuyPopup2Confirm");
		Assert.Equal(5, Gold);
		Assert.True(Car(2).available);
		Assert.Equal(2, PrefsManager.prefsContainer.activeCarNr);
		Assert.True(Active("GaragePane.selectedBtn.activeSelf"));
	}

	/// <summary>
	/// Car index 1 costs more cash than 2000, so buying with cash opens the video offer. LeftButton
	/// closes it. The gold attempt then opens the pack popup: 20 gold held, 30 short.
	/// </summary>
	[Fact]
	public void J10_Too_little_money_opens_the_no_cash_popups_and_changes_nothing()
	{
		using var w = Menu();
		World.Step("call MenuController2.ShowGarage", "wait 1", "call GaragePane.NextCar", "call GaragePane.TryBuyCar");
		Assert.True(Active("MenuController2.popupTwoButtons.gameObject.activeSelf"));   // cash: the video offer
		Assert.False(Active("MenuController2.popupBuy.gameObject.activeSelf"));
		World.Step("call MenuController2.TwoButtonPopupLeft", "call GaragePane.TryBuyCarPremium");
		Assert.True(Active("MenuController2.popupNoCash.gameObject.activeSelf"));       // gold: the packs
		Assert.Equal("50", MenuController2.instance.popupNoCash.amount[0].text);          // 30 missing: the 50 pack
		World.Step("wait 1");
		Assert.Equal(2000, Cash);
		Assert.Equal(20, Gold);
		Assert.False(Car(1).available);
		Assert.Equal(0, PrefsManager.prefsContainer.activeCarNr);
	}

	/// <summary>
	/// Speed level 0 to 1 costs 1000, which takes cash from 2000 to 1000. The next level costs
	/// 2000, more than is left.
	/// </summary>
	[Fact]
	public void J11_Upgrade_debits_the_price_and_raises_the_saved_level()
	{
		using var w = Menu();
		World.Step("call MenuController2.ShowGarage", "wait 1", "call GaragePane.OpenUpgrades");
		Assert.Equal("1 000", World.Show("UpgradesController.speedUpgradePrice.text"));
		Assert.Equal("+ 4", World.Show("UpgradesController.tankUpgrade.text"));   // the tank's next level shows too
		World.Step("call UpgradesController.TryUpgradeSpeed", "call MenuController2.BuyPopupConfirm", "wait 1");
		Assert.Equal(1000, Cash);
		Assert.Equal(1, Car(0).speed);
		Assert.Equal("2 000", World.Show("UpgradesController.speedUpgradePrice.text"));
		World.Step("call UpgradesController.TryUpgradeSpeed");      // 2000 > 1000: no buy popup
		Assert.False(Active("MenuController2.popupBuy.gameObject.activeSelf"));
		Assert.Equal(1, Car(0).speed);
		Assert.Equal(1000, Cash);
	}

	/// <summary>
	/// Three spins each give one free upgrade, so the count reaches 3. The three upgrades use them
	/// up and leave cash at 2000. A fourth attempt at speed 3 opens no buy popup.
	/// </summary>
	[Fact]
	public void J11_Free_upgrades_from_the_wheel_cost_nothing_and_a_maxed_part_refuses()
	{
		using var w = new World(boot: false);
		Wheel(w, "Free Upgrade", 1);
		Program.Boot(w.DataPath, 7);
		Menu(w);
		SecondLaunch(w);
		Spins(2);
		Assert.Equal(3, PrefsManager.prefsContainer.freeUpgradeCount);
		World.Step("key Escape", "call MenuController2.ShowGarage", "wait 1", "call GaragePane.OpenUpgrades");
		for (int i = 0; i < 3; i++) World.Step("call UpgradesController.TryUpgradeSpeed", "wait 1");
		Assert.Equal(3, Car(0).speed);
		Assert.Equal(0, PrefsManager.prefsContainer.freeUpgradeCount);
		Assert.Equal(2000, Cash);
		World.Step("call UpgradesController.TryUpgradeSpeed", "wait 1");     // maxed
		Assert.False(Active("MenuController2.popupBuy.gameObject.activeSelf"));
		Assert.Equal(3, Car(0).speed);
		Assert.Equal(2000, Cash);
	}

	/// <summary>
	/// The decal colour goes up twice and down once, ending at 1. The first NextDecal reaches decal
	/// index 0 (500 cash, 2000 to 1500). Six more reach index 6 (5 gold, 20 to 15). Both are
	/// flagged in the car's decals array.
	/// </summary>
	[Fact]
	public void J12_Customize_paints_and_buys_decals_with_cash_or_gold_per_car()
	{
		using var w = Menu();
		World.Step("call MenuController2.ShowCustomize", "wait 1");
		var start = Car(0).color;
		World.Step("call CustomizeController.NextColor");
		Assert.Equal(start + 1, Car(0).color);
		World.Step("call CustomizeController.NextDecalColor", "call CustomizeController.NextDecalColor", "call CustomizeController.PreviousDecalColor");
		Assert.Equal(1, Car(0).decalColor);
		World.Step("call CustomizeController.NextDecal", "call CustomizeController.TryBuyDecal", "call MenuController2.BuyPopupConfirm");
		Assert.Equal(1500, Cash);                                   // decal 1: 500 cash
		Assert.Equal(0, Car(0).decal);
		for (int i = 0; i < 6; i++) World.Step("call CustomizeController.NextDecal");
		World.Step("call CustomizeController.TryBuyDecal", "call MenuController2.BuyPopup2Confirm");
		Assert.Equal(15, Gold);                                     // decal 7: 5 gold
		Assert.Equal(6, Car(0).decal);
		Assert.True(Car(0).decals[0] && Car(0).decals[6]);
		Assert.True(Active("CustomizeController.selectedBtn.activeSelf"));
		Assert.Equal(-1, Car(1).decal);                             // other cars keep theirs
	}

	/// <summary>
	/// An unpaid answer still records the charge "102,premium1" but credits nothing. NextAnswerPaid
	/// is set again before each purchase that must succeed. A paid TryBuy2 adds 50 gold, so 20
	/// becomes 70.
	/// </summary>
	[Fact]
	public void J13_Shop_pays_only_when_the_pay_bridge_answers_paid_and_exchanges_gold_for_cash()
	{
		using var w = Menu();
		World.Step("call MenuController2.ShowShop", "wait 1");
		Assert.Equal("$0.99", World.Show("ShopPaneController.price.2.text"));
		World.Step("call ShopPaneController.TryBuy2", "wait 1");     // the pay SDK answers unpaid
		Assert.Equal(new[] { "102,premium1" }, PaySdk.charges);
		Assert.Equal(20, Gold);
		PaySdk.NextAnswerPaid = true;
		World.Step("call ShopPaneController.TryBuy2", "wait 1");
		Assert.Equal(70, Gold);
		PaySdk.NextAnswerPaid = true;
		World.Step("call ShopPaneController.TryBuy1", "wait 1");
		Assert.Equal(1, PrefsManager.prefsContainer.doubleMoney);
		Assert.True(Active("ShopPaneController.doubleCashBtnDark.0.activeSelf"));
		// On the money pane, TryBuy2 trades 10 gold for 1000 cash: 70 to 60 gold, 2000 to 3000
		// cash.
		World.Step("call ShopPaneController.ShowMoneyPane", "call ShopPaneController.TryBuy2", "call MenuController2.BuyPopup2Confirm");
		Assert.Equal(60, Gold);
		Assert.Equal(3000, Cash);
		World.Step("call ShopPaneController.TryBuy7");               // 500 gold: short, the packs instead
		Assert.True(Active("MenuController2.popupNoCash.gameObject.activeSelf"));
		Assert.Equal(60, Gold);
		Assert.Equal(3000, Cash);
	}

	/// <summary>
	/// The map's full-screen ad "10" plays after Menu. The no-cash popup's right button plays a
	/// video worth 1000 cash. Once SetAdFree is called, going back to the map must show no
	/// full-screen ad.
	/// </summary>
	[Fact]
	public void J14_Rewarded_videos_pay_cash_or_gold_and_full_screen_ads_skip_when_ads_free()
	{
		using var w = Menu();
		Assert.Contains("10", AdSdk.fullAdsShown);                  // the map's full-screen ad
		World.Step("call MenuController2.ShowGarage", "wait 1", "call GaragePane.NextCar", "call GaragePane.TryBuyCar",
			"call MenuController2.TwoButtonPopupRight", "wait 1");
		Assert.Equal(3000, Cash);                                    // the no-cash popup's video
		Assert.Equal("3 000 / 20", Belt);
		Assert.False(Active("MenuController2.popupTwoButtons.gameObject.activeSelf"));
		// isPremium is read before the video plays and decides the expected payout: 5 gold (20 to
		// 25) or 1000 cash (3000 to 4000).
		bool gold = InstantVideo.instance.isPremium;
		World.Step("call InstantVideo.PlayVideo", "wait 1");
		Assert.Equal(gold ? 3000 : 4000, Cash);
		Assert.Equal(gold ? 25 : 20, Gold);
		Assert.Equal(new[] { "20", "18" }, AdSdk.videosShown);
		Adunion4Unity.Instance.SetAdFree();
		AdSdk.fullAdsShown.Clear();
		World.Step("key Escape", "wait 1", "key Escape", "wait 1");
		Assert.True(Active("MainMap.pane.activeSelf"));
		Assert.Empty(AdSdk.fullAdsShown);
	}

	[Fact]
	public void J14_Garage_ad_icon_gives_the_second_car_after_three_videos()
	{
		using var w = Menu();
		World.Step("call MenuController2.ShowGarage", "wait 1");
		// The browsed garage index is mapped to its car slot. That slot's save entry is kept so
		// the check afterwards can show the ad reward did not write into it.
		int browsed = Global.AvailableCarToCar(GaragePane.instance.activeCarNr);
		var browsedSave = PrefsManager.prefsContainer.carsInfo[browsed];
		for (int i = 0; i < 3; i++)
		{
			// Before each tap the icon must show the next image, AdCar1 to AdCar3. After the third
			// video it moves on to AdCar4.
			Assert.Equal("AdCar" + (i + 1), AdSdk.shownIcon.imgName);
			World.Step("touch 250 90", "wait 1");                    // the video icon
		}
		Assert.True(Car(1).available);                              // saved into the ad car's own slot
		Assert.Equal(browsedSave, PrefsManager.prefsContainer.carsInfo[browsed]);   // the browsed car's slot untouched
		Assert.Equal("AdCar4", AdSdk.shownIcon.imgName);
	}
}
