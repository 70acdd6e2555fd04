/*
 * Drives the customize screens through scripted host runs and checks the looks they print, then
 * checks the static ownership, equip and catalog members of Truck, Female and Male in-process.
 * Each run is a command string of waits, taps, backs and looks, and it uses its own data folder,
 * so a second run on the same folder sees what the first saved. The in-process tests set the
 * static fields directly and put them back to null afterwards, so no state is carried from one
 * test to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CustomizeTests
{
	/// <summary>
	/// Goes from the menu into the truck wardrobe, waiting after each push for the fade and the
	/// load.
	/// </summary>
	const string Truck = "wait 3; tap AppNavigation.PushScene Customize; wait 2; tap AppNavigation.PushScene CustomizeTruck; wait 2";
	/// <summary>
	/// Confirms an open buy dialog with its right button.
	/// </summary>
	const string Buy = "tap DialogController.RightButtonTapped; wait 1";

	/// <summary>
	/// Index 0 is the output before the first look, so looks[k] is the k-th look, followed by the
	/// output of the commands up to the next look.
	/// </summary>
	static string[] Looks(string output) => output.Split("> look");

	/// <summary>
	/// The name after @ picks which item's button gets the tap.
	/// </summary>
	static string Tap(string item) => "tap ItemButton.ItemButtonTapped @" + item;

	/// <summary>
	/// Chrome is locked, so its tap opens nothing. Red costs 5 and opens a buy dialog, and Cancel
	/// closes it unbought. Once bought, red is equipped and shown on the preview and the Paint
	/// icon, while navy stays owned. Owned paints switch without a dialog, and flames costs more
	/// than the balance. 495.00 is the balance after paying 5 for red.
	/// </summary>
	[Fact]
	public void TruckWardrobeEquipsFreeIgnoresLockedBuysAffordableAndRefusesTooDear()
	{
		string dir = HostRun.NewDir();
		string[] looks = Looks(HostRun.Run(Truck + "; tap CatButton.CatButtonTapped @Windows; tap CatButton.CatButtonTapped @Paint; " + Tap("chrome") + "; look; "
			+ Tap("red") + "; look; tap DialogController.LeftButtonTapped; wait 1; look; " + Tap("red") + "; tap RightButton; " + Buy + "; look; "
			+ Tap("navy") + "; look; " + Tap("red") + "; look; " + Tap("flames") + "; " + Buy + "; look; back; wait 2; back; wait 3; look", "--data", dir));
		Assert.Contains("CatBar/Paint  image category_selected", looks[1]);
		Assert.Contains("CatBar/Windows  image category_unselected", looks[1]);
		Assert.Contains("ItemBar/chrome/Equip  \"LOCKED\"", looks[1]);
		Assert.DoesNotContain("DIALOG title", looks[1]);
		Assert.Contains("DIALOG title \"Buy Red Paint for 5?\" body \"\" buttons: left \"Cancel\", right \"Buy\" picture tr-paint-red.png.bytes", looks[2]);
		Assert.Contains("ItemBar/red/Price  \"5\"", looks[3]);
		Assert.DoesNotContain("DIALOG title", looks[3]);
		Assert.Contains("ItemBar/red/Equip  \"EQUIPPED\"", looks[4]);
		Assert.Contains("ItemBar/navy/Equip  \"OWNED\"", looks[4]);
		Assert.Contains("Preview/Truck/paint  image tr-paint-red.png.bytes", looks[4]);
		Assert.Contains("CatBar/Paint/Icon  image tr-paint-red.png.bytes", looks[4]);
		Assert.Contains("ItemBar/navy/Equip  \"EQUIPPED\"", looks[5]);
		Assert.Contains("Preview/Truck/paint  image tr-paint-navy.png.bytes", looks[5]);
		Assert.Contains("ItemBar/red/Equip  \"EQUIPPED\"", looks[6]);
		Assert.DoesNotContain("DIALOG title", looks[6]);
		Assert.Contains("DIALOG title \"\" body \"You don't have enough money for this item yet.\"", looks[7]);
		Assert.Contains("Canvas/BottomBar/Bux  \"495.00\"", looks[8]);
		Assert.Contains("Truck/paint  image tr-paint-red.png.bytes", looks[8]);

		// A second run on the same folder starts at the menu with the purchase kept. The menu
		// truck uses red's catalog anchors, 0, 0.1, 1, 0.9.
		string look = HostRun.LastLook(HostRun.Run("wait 3; look", "--data", dir));
		Assert.Contains("Canvas/BottomBar/Bux  \"495.00\"", look);
		Assert.Contains("TruckPanel/Truck/paint  image tr-paint-red.png.bytes  anchors (0,0.1)-(1,0.9)", look);
	}

	/// <summary>
	/// Tapping crown and then none leaves none equipped and no hat on the preview. The baseball cap
	/// is bought and the cowboy hat is too dear. Buy's right tap closes that message, and
	/// SwitchToMale opens the male wardrobe with the red visor. Back reaches Customize, and the
	/// trailing space keeps "screen CustomizeMale" from matching. CustomizePlayer then reopens the
	/// male wardrobe, so the switch sticks, and the menu at the end shows only the male cook.
	/// </summary>
	[Fact]
	public void FemaleWardrobeBuysAndRefusesThenTheSwitchToMaleReachesTheMenu()
	{
		string[] looks = Looks(HostRun.Run("wait 3; tap AppNavigation.PushScene Customize; wait 2; tap CustomizeScreen.CustomizePlayer; wait 2; "
			+ "tap CatButton.CatButtonTapped @Hat; " + Tap("crown") + "; " + Tap("none") + "; look; " + Tap("baseballcap") + "; " + Buy + "; look; "
			+ Tap("cowboyhat") + "; " + Buy + "; look; " + Buy + "; tap CustomizeFemaleController.SwitchToMale; wait 2; look; back; wait 2; look; tap CustomizeScreen.CustomizePlayer; wait 2; look; back; wait 2; back; wait 3; look",
			"--data", HostRun.NewDir()));
		Assert.Contains("screen CustomizeFemale", looks[1]);
		Assert.Contains("ItemBar/none/Equip  \"EQUIPPED\"", looks[1]);
		Assert.DoesNotContain("Preview/Female/hat", looks[1]);
		Assert.Contains("ItemBar/baseballcap/Equip  \"EQUIPPED\"", looks[2]);
		Assert.Contains("Preview/Female/hat  image fe-hat-baseballcap.png.bytes", looks[2]);
		Assert.Contains("body \"You don't have enough money for this item yet.\"", looks[3]);
		Assert.Contains("screen CustomizeMale", looks[4]);
		Assert.Contains("Preview/Male/hat  image ma-hat-redvisor.png.bytes", looks[4]);
		Assert.Contains("screen Customize ", looks[5]);
		Assert.Contains("Cook/Male/hat", looks[5]);
		Assert.Contains("screen CustomizeMale", looks[6]);
		Assert.Contains("screen MainMenu", looks[7]);
		Assert.Contains("Cook/Male/skin  image ma-skin-skin1.png.bytes", looks[7]);
		Assert.DoesNotContain("Cook/Female", looks[7]);
		Assert.Contains("Canvas/BottomBar/Bux  \"495.00\"", looks[7]);
	}

	[Fact]
	public void HubShowsBadgesStartsAdsSharesAndTheWardrobeClearsItsBadgeAndGivesFreeCash()
	{
		// PlayerPrefs writes its file on every Set, so both badge counts are in the folder before
		// the run opens straight on Customize.
		string dir = HostRun.Prefs();
		PlayerPrefs.SetInt("customTruckBadgeCount", 4);
		PlayerPrefs.SetInt("customCharBadgeCount", 6);
		string[] looks = Looks(HostRun.Run("wait 2; look; tap CustomizeScreen.ShareTapped; wait 1; look; tap AppNavigation.PushScene CustomizeTruck; wait 2; "
			+ "tap CustomizeTruckController.FreeButton; wait 5; tap AppNavigation.PushScene Customize; wait 2; look; tap AppNavigation.PushScene MainMenu; wait 3; look",
			"--data", dir, "--scene", "Customize"));
		// looks[0] is the start-up output, where Customize has already started a video request for
		// the app.
		Assert.Contains("[video] started for app", looks[0]);
		Assert.Contains("TruckButton/Badge/Count  \"4\"", looks[1]);
		Assert.Contains("PlayerButton/Badge/Count  \"6\"", looks[1]);
		Assert.Contains("[share] ", looks[1]);
		// The share carries a 640 x 1136 image, Screen's default size, and the next look lists the
		// Share, Truck and Player buttons again.
		Assert.Contains("| image 640x1136", looks[1]);
		Assert.Contains("Canvas/ShareButton", looks[2]);
		Assert.Contains("Canvas/TruckButton", looks[2]);
		Assert.Contains("Canvas/PlayerButton", looks[2]);
		Assert.Contains("[video] playing", looks[2]);
		// Visiting the truck wardrobe clears only its own badge, while the player badge keeps its
		// count.
		Assert.DoesNotContain("TruckButton/Badge", looks[3]);
		Assert.Contains("PlayerButton/Badge/Count  \"6\"", looks[3]);
		// The free button's video reward shows as 550.00 on the menu.
		Assert.Contains("Canvas/BottomBar/Bux  \"550.00\"", looks[4]);
	}

	[Fact]
	public void LooksFollowACloudDataChange()
	{
		// Device A has played longer and wears red paint; device B, same account, picks it up on resume.
		string services = HostRun.NewDir();
		string a = HostRun.Prefs("PLAYERDATA", "{\"playSeconds\":100}");
		HostRun.Run(Truck + "; " + Tap("red") + "; " + Buy, "--data", a, "--services", services);
		// Device B starts from a fresh folder, so its first look shows the default navy paint.
		// Only after pause and resume does it take A's red paint and A's 495.00 balance from the
		// shared services folder.
		string[] looks = Looks(HostRun.Run("wait 3; look; pause; resume; wait 2; look", "--data", HostRun.NewDir(), "--services", services));
		Assert.Contains("TruckPanel/Truck/paint  image tr-paint-navy.png.bytes", looks[1]);
		Assert.Contains("TruckPanel/Truck/paint  image tr-paint-red.png.bytes", looks[2]);
		Assert.Contains("Canvas/BottomBar/Bux  \"495.00\"", looks[2]);
	}

	// The owned/equipped rules, the same for each look (category keys as in its catalog).
	static void Ownership(string cat, Action<Dictionary<string, string[]>, Dictionary<string, string>> set, Func<string, string, bool> owned,
		Action<string, string> addOwned, Func<string, string, bool> equipped, Action<string, string> equip)
	{
		var own = new Dictionary<string, string[]> { [cat] = new[] { "a" } };
		set(own, new Dictionary<string, string> { [cat] = "a" });
		// "none" counts as owned in any category, even an unknown one, while any other item has to
		// be owned in that category.
		Assert.True(owned(cat, "none"));
		Assert.True(owned("no-such-cat", "none"));
		Assert.False(owned("no-such-cat", "b"));
		Assert.False(owned(cat, "b"));
		addOwned(cat, "b");
		addOwned(cat, "b");
		Assert.True(owned(cat, "b"));
		// own[cat] is read from the same dictionary that was handed in, so AddItemOwned wrote into
		// it, and the second add of b did not duplicate it.
		Assert.Equal(new[] { "a", "b" }, own[cat]);
		Assert.True(equipped(cat, "a"));
		equip(cat, "b");
		Assert.True(equipped(cat, "b"));
		Assert.False(equipped(cat, "a"));
	}

	[Fact]
	public void OwnedAndEquippedRules()
	{
		// global:: is needed because the const string Truck in this class hides the Truck type.
		// Each look gets fresh dictionaries, and all are set to null afterwards so no later test
		// sees them.
		Ownership("tr-paint", (o, e) => { global::Truck.ownedItems = o; global::Truck.equipped = e; }, global::Truck.ItemOwned, global::Truck.AddItemOwned, global::Truck.ItemEquipped, global::Truck.EquipItem);
		Ownership("fe-hat", (o, e) => { Female.ownedItems = o; Female.equipped = e; }, Female.ItemOwned, Female.AddItemOwned, Female.ItemEquipped, Female.EquipItem);
		Ownership("ma-hat", (o, e) => { Male.ownedItems = o; Male.equipped = e; }, Male.ItemOwned, Male.AddItemOwned, Male.ItemEquipped, Male.EquipItem);
		global::Truck.ownedItems = Female.ownedItems = Male.ownedItems = null;
		global::Truck.equipped = Female.equipped = Male.equipped = null;
	}

	[Fact]
	public void UnlockedItemsCountExactlyTheRanksItemsAndTheCatalogAnswersItemInfoAndNames()
	{
		EngineHost.Reset();
		// Clearing femaleCats drops a loaded catalog, so the first call finds no items and gives
		// 0.
		Female.femaleCats = null;
		Assert.Equal(0, Female.UnlockedItemsForLevel(2)); // catalog not loaded yet
		Female.FemaleCats();
		Male.MaleCats();
		global::Truck.TruckCats();
		// Only items of exactly that rank are counted. The truck gives 4 at rank 2 and 9 at rank 3
		// but 0 at rank 4, and a running total could not drop back to 0.
		Assert.Equal(6, Female.UnlockedItemsForLevel(2));
		Assert.Equal(6, Male.UnlockedItemsForLevel(2));
		Assert.Equal(4, global::Truck.UnlockedItemsForLevel(2));
		Assert.Equal(9, global::Truck.UnlockedItemsForLevel(3));
		Assert.Equal(0, global::Truck.UnlockedItemsForLevel(4));

		// Item info comes from the catalogs just loaded, and an unknown item or category gives
		// null.
		CustomItemInfo red = global::Truck.GetItemInfo("tr-paint", "red");
		Assert.Equal(5, red.bcost);
		Assert.Equal(new[] { 0f, 0.1f, 1f, 0.9f }, red.anchors);
		Assert.Equal(3, Female.GetItemInfo("fe-hat", "crown").rank);
		Assert.Equal("ITEM_COWBOYHAT", Male.GetItemInfo("ma-hat", "cowboyhat").nametag);
		Assert.Null(global::Truck.GetItemInfo("tr-paint", "nosuch"));
		Assert.Null(Female.GetItemInfo("fe-nosuch", "crown"));
		// Every item and category nametag must be a key in the English language file, matched as
		// the quoted tag followed by a colon.
		var en = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "EN.json"));
		foreach (CustomCatInfo c in Female.FemaleCats().Concat(Male.MaleCats()).Concat(global::Truck.TruckCats())) {
			foreach (string tag in c.items.Select(i => i.nametag).Append(c.nametag)) {
				Assert.Contains("\"" + tag + "\":", en);
			}
		}
	}

	/// <summary>
	/// The icon folder follows the category prefix, fe, ma or tr, and the item "none" gives "none".
	/// sprPath is private, so it is read by reflection, and Reset runs again afterwards so the test
	/// object doesn't stay behind.
	/// </summary>
	[Theory]
	[InlineData("fe-hat", "crown", "female/icons/fe-hat-crown")]
	[InlineData("ma-hat", "crown", "male/icons/ma-hat-crown")]
	[InlineData("tr-paint", "red", "truck/icons/tr-paint-red")]
	[InlineData("fe-hat", "none", "none")]
	public void ItemIconPathFollowsTheCategoryPrefix(string cat, string item, string path)
	{
		EngineHost.Reset();
		ItemButton b = new GameObject("b").AddComponent<ItemButton>();
		b.UpdateWithInfo(new CustomItemInfo { itemID = item, nametag = "ITEM_NONE" }, cat, null);
		Assert.Equal(path, typeof(ItemButton).GetField("sprPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(b));
		EngineHost.Reset();
	}
}
