// Issue 6: the menus (pocket, enhancement, shops, handbook, quests, settings), quick items and buffs, the ad-item offer,
// through the host's commands, one short test a job.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Menu tests use the same text commands as HostTests. Start logs in and pins the shell and timed
/// attacks, so money and HP change only through each test's own steps.
/// </summary>
public class MenuTests
{
	/// <summary>
	/// C is the common popups, P the pocket and PL its scroll list. Slot is a cloned item slot; a
	/// second slot with the same name is addressed with "#2".
	/// </summary>
	const string C = "UI Root/UI_Common/", P = "UI Root/UI_Pocket/", PL = P + "Panel/ScrollView/", Slot = "/ItemSlot(Clone)";
	const string Yes = "click " + C + "ConfirmWindow/Content/Yes", No = "click " + C + "ConfirmWindow/Content/No";
	static PlayerSaveData Save { get { return GameMain.saveData; } }
	static GameMain G { get { return GameMain.Inst; } }
	static string Str(uint id) { return DataTableManager.GetTableString(id); }
	static string Label(TestScene s, string path) { return s.Find(path).GetComponent<UILabel>().text; }
	static string Sprite(TestScene s, string path) { return s.Find(path).GetComponent<UISprite>().spriteName; }
	static bool On(string path) { return HostGame.Active(path); }
	static string Hint(TestScene s) { return Label(s, C + "FloatHint/Content/Text"); }
	static string CommonHint(TestScene s) { return Label(s, C + "CommonHint/Content/Text"); }
	static string Confirm(TestScene s) { return Label(s, C + "ConfirmWindow/Content/Text"); }
	/// <summary>
	/// Creates a stack, puts it in the pocket and returns it, so a test can read or change its Iab
	/// fields later.
	/// </summary>
	static ItemUnit Add(ushort id, ushort n) { ItemUnit iu = ItemManager.CreateItem(id, n); ItemManager.AddItem(iu); return iu; }
	static int Count(ushort id) { return ItemManager.GetItemAmount(id); }
	static void Clean() { Assert.Empty(Engine.Exceptions); }

	/// <summary>
	/// The caller owns and disposes the returned scene.
	/// </summary>
	static TestScene Start()
	{
		TestScene s = new TestScene();
		s.Login();
		UI_Main.Inst.otterController.DpsDelay = 1000; // no timed attacks meddling
		UI_Main.Inst.shellInst.Hp = UI_Main.Inst.shellInst.Hp_Max = 1000000;
		return s;
	}

	[Fact]
	public void PocketKindsHintEquip()
	{
		using var s = Start();
		// Adds two Swift Seaweed (2603), a Straw Hat (1014) and five Red Shell Pieces (50). The
		// list groups slots under tab names 1_Stone, 2_Head and 4_Other, and the starting item
		// (sprite s_004) is already marked equipped.
		Add(2603, 2); Add(1014, 1); Add(50, 5);
		int atk = UI_Main.Inst.cacheOtterAttack;
		s.Run("click UI Root/UI_Main/Menu/0");
		string list = s.Run("show " + P + "Panel");
		Assert.Contains(PL + "1_Stone" + Slot + "/Pic [s_004]", list);
		Assert.Contains(PL + "2_Head" + Slot + "/Pic [h_1014]", list);
		Assert.Contains(PL + "4_Other" + Slot + "/Pic [q_2603]", list);
		Assert.Contains(PL + "4_Other" + Slot + "#2/Amount: x5", list);
		Assert.True(On(PL + "1_Stone" + Slot + "/Equiped"));
		Assert.Equal("Pocket", Label(s, P + "Title"));

		// Clicking a slot hides the list and opens the hint. A consumable gets name, price and
		// description but no Equip or Enhance button.
		s.Run("click " + PL + "4_Other" + Slot);
		Assert.False(On(P + "Panel"));
		Assert.Equal("[00FF00][-] Swift Seaweed", Label(s, P + "Hint/Name"));
		Assert.Equal("Price 50", Label(s, P + "Hint/Status"));
		Assert.Equal("Rapid auto attack for 30 s", Label(s, P + "Hint/Dis"));
		Assert.False(On(P + "Hint/Equip") || On(P + "Hint/Enhance"));
		s.Run("click " + P + "Hint/Back");
		Assert.True(On(P + "Panel") && !On(P + "Hint"));

		s.Run("click " + PL + "2_Head" + Slot);
		// Equipment shows Atk, Spd and a price with thousand separators. Equipping closes the
		// pocket, draws the hat on Head_Up and recomputes cacheOtterAttack to match ComputeDmg.
		Assert.Equal("Atk 150\nSpd 30\nPrice 1,000", Label(s, P + "Hint/Status"));
		Assert.True(On(P + "Hint/Equip") && !On(P + "Hint/UnEquip") && On(P + "Hint/Enhance"));
		s.Run("click " + P + "Hint/Equip");
		Assert.Equal("Equipped Straw Hat", Hint(s));
		Assert.False(On("UI Root/UI_Pocket"));
		Assert.Equal("h_1014", Sprite(s, "UI Root/UI_Main/Otter/Head_Up"));
		Assert.True(UI_Main.Inst.cacheOtterAttack > atk);
		Assert.Equal(G.ComputeDmg(), UI_Main.Inst.cacheOtterAttack);

		// The slot now shows Equiped and its hint swaps Equip for UnEquip. Unequipping clears the
		// sprite and restores the earlier attack.
		s.Run("click UI Root/UI_Main/Menu/0");
		Assert.True(On(PL + "2_Head" + Slot + "/Equiped"));
		s.Run("click " + PL + "2_Head" + Slot);
		Assert.True(On(P + "Hint/UnEquip") && !On(P + "Hint/Equip"));
		s.Run("click " + P + "Hint/UnEquip");
		Assert.Equal("Unequipped Straw Hat", Hint(s));
		Assert.Equal("", Sprite(s, "UI Root/UI_Main/Otter/Head_Up"));
		Assert.Equal(atk, UI_Main.Inst.cacheOtterAttack);
		Clean();
	}

	[Fact]
	public void PocketFavouriteSellAndNotSellable()
	{
		using var s = Start();
		ItemUnit shells = Add(50, 10);
		int money = Save.Money;
		s.Run("click UI Root/UI_Main/Menu/0");
		s.Run("click " + PL + "1_Stone" + Slot); // the equipped passbook, price 0
		s.Run("click " + P + "Hint/Sell");
		// Selling a zero-price item only shows hint 10019.
		Assert.Equal(Str(10019), Hint(s));
		s.Run("click " + P + "Hint/Back");

		s.Run("click " + PL + "4_Other" + Slot);
		// A favourite stack also refuses to sell with hint 10019 and opens no SellWindow. Removing
		// the favourite lifts the block.
		s.Run("click " + P + "Hint/Fav");
		Assert.True(shells.Iab.Fav && On(P + "Hint/Fav/Sprite"));
		s.Run("click " + P + "Hint/Sell");
		Assert.Equal(Str(10019), Hint(s));
		Assert.False(On(C + "SellWindow"));
		s.Run("click " + P + "Hint/Fav");
		Assert.False(shells.Iab.Fav || On(P + "Hint/Fav/Sprite"));

		s.Run("click " + P + "Hint/Sell");
		// The sell window starts at the whole stack: 10 pieces at 10 each is 100. Sliding to 0.35
		// picks 3 of 10 for 30.
		Assert.Equal("Sell Red Shell Piece?", Label(s, C + "SellWindow/Content"));
		Assert.Equal("10/10\n[FFFF00]100 z", Label(s, C + "SellWindow/Amount"));
		s.Run("slide " + C + "SellWindow/Slider 0.35");
		Assert.Equal("3/10\n[FFFF00]30 z", Label(s, C + "SellWindow/Amount"));
		// Confirming pays 30, leaves 7, shows the amount in the float hint and returns to the
		// refreshed list. No leaves the stack unchanged.
		s.Run("click " + C + "SellWindow/Yes");
		Assert.False(On(C + "SellWindow"));
		Assert.Equal(money + 30, Save.Money);
		Assert.Equal(7, Count(50));
		Assert.Equal("[FFFF00]Got $30[-]", Hint(s));
		Assert.True(On(P + "Panel"));
		Assert.Equal("x7", Label(s, PL + "4_Other" + Slot + "/Amount"));
		s.Run("click " + PL + "4_Other" + Slot);
		s.Run("click " + P + "Hint/Sell");
		s.Run("click " + C + "SellWindow/No");
		Assert.Equal(7, Count(50));
		Clean();
	}

	[Fact]
	public void PocketLongPressSelectAllSellAll()
	{
		using var s = Start();
		Add(50, 4); Add(1014, 1); Add(2020, 1);
		int money = Save.Money;
		s.Run("click UI Root/UI_Main/Menu/0");
		// Holding a slot for 0.6 s enters sell mode with that slot selected. The click that
		// follows is the release and must not open the hint.
		s.Run("press " + PL + "4_Other" + Slot);
		s.Run("wait 0.6");
		Assert.True(UI_Pocket.Inst.IsInSell);
		Assert.True(On(PL + "4_Other" + Slot + "/Sel") && On(P + "Panel/Sell"));
		s.Run("click " + PL + "4_Other" + Slot); // the release of the long press
		Assert.True(On(PL + "4_Other" + Slot + "/Sel") && !On(P + "Hint"));
		s.Run("click " + PL + "2_Head" + Slot);
		Assert.True(On(PL + "2_Head" + Slot + "/Sel"));
		// The equipped item cannot be selected: hint 10019 shows and its Sel mark stays off.
		s.Run("click " + PL + "1_Stone" + Slot);
		Assert.Equal(Str(10019), Hint(s));
		Assert.False(On(PL + "1_Stone" + Slot + "/Sel"));
		// Four pieces at 10 plus the hat at 1,000 give 1,040 for the two selected stacks. Selling
		// hides the Sell button.
		s.Run("click " + P + "Panel/Sell");
		Assert.Equal("Sell 2 items for $1,040?", Confirm(s));
		s.Run(Yes);
		Assert.Equal(money + 1040, Save.Money);
		Assert.Equal(0, Count(50) + Count(1014));
		Assert.False(On(P + "Panel/Sell"));

		// SelAll selects every sellable slot (3_Mid on, the equipped 1_Stone off); a second click
		// clears them all and hides Sell.
		s.Run("click " + P + "Panel/SelAll");
		Assert.True(On(P + "Panel/SelAll/Check") && On(PL + "3_Mid" + Slot + "/Sel") && !On(PL + "1_Stone" + Slot + "/Sel"));
		s.Run("click " + P + "Panel/SelAll");
		Assert.False(On(P + "Panel/SelAll/Check") || On(PL + "3_Mid" + Slot + "/Sel") || On(P + "Panel/Sell"));
		s.Run("press " + PL + "3_Mid" + Slot);
		s.Run("wait 0.6");
		s.Run("click " + P + "Panel/SelAll"); // an item the long press selected counts once
		s.Run("click " + P + "Panel/Sell");
		Assert.Equal("Sell 1 items for $3,000?", Confirm(s));
		s.Run(Yes);
		Assert.Equal(money + 4040, Save.Money);
		// Afterwards only the equipped starting item is left in the pocket.
		Assert.Single(G.ItemPack);
		Clean();
	}

	[Fact]
	public void Enhancement()
	{
		using var s = Start();
		ItemUnit hat = Add(1014, 1);
		Save.Money = 0; Save.Crystal = 0;
		s.Run("click UI Root/UI_Main/Menu/0");
		s.Run("click " + PL + "2_Head" + Slot);
		Assert.Equal("Enhance", Label(s, P + "Hint/Enhance/Coin/Label"));
		// With no money and no crystals, both coin and crystal enhancement refuse with 10002 and
		// the level stays 0.
		s.Run("click " + P + "Hint/Enhance/Coin");
		Assert.Equal(Str(10002), CommonHint(s));
		s.Run("click " + P + "Hint/Enhance/Crystal");
		Assert.Equal(Str(10002), CommonHint(s));
		Assert.Equal(0, hat.Enhance);

		Save.Money = 100000; Save.Crystal = 5;
		// From +0 the coin route costs 300 at 100%. Success raises Enhance, takes the money, shows
		// 10028, puts "+1" before the name and stores the level in Illa_Items[1014].v2.
		s.Run("click " + P + "Hint/Enhance/Coin");
		Assert.Equal("Spend $300 to enhance? Success rate 100%", Confirm(s));
		s.Run(Yes);
		Assert.Equal(1, hat.Enhance);
		Assert.Equal(99700, Save.Money);
		Assert.Equal(Str(10028), Hint(s));
		Assert.Equal("[00FF00]+1[-] Straw Hat", Label(s, P + "Hint/Name"));
		Assert.Equal(1, G.Illa_Items[1014].v2);
		// The crystal route costs one Otter Coin. The video route raises the level only after the
		// video ends, 1.2 s later.
		s.Run("click " + P + "Hint/Enhance/Crystal");
		Assert.Equal("Spend Otter Coin x1 to enhance? Success rate 100%", Confirm(s));
		s.Run(Yes);
		Assert.Equal(2, hat.Enhance);
		Assert.Equal(4, Save.Crystal);
		s.Run("click " + P + "Hint/Enhance/Video");
		Assert.Equal("Watch a video to enhance? Success rate 100%", Confirm(s));
		s.Run(Yes);
		Assert.Equal(2, hat.Enhance);
		s.Run("wait 1.2"); // the video plays to its end
		Assert.Equal(3, hat.Enhance);

		// At En 9 the coin cost is 12,000. A failure shows 10029 and drops the level to 8, a
		// success gives 10. The loop resets En each pass and stops at the first failure; at 30%
		// success, forty successes in a row is 0.3^40, negligible.
		bool failed = false;
		for (int i = 0; i < 40 && !failed; i++)
		{
			hat.Iab.En = 9; // 30 %
			Save.Money = 100000;
			s.Run("click " + P + "Hint/Enhance/Coin");
			Assert.Equal("Spend $12,000 to enhance? Success rate 30%", Confirm(s));
			s.Run(Yes);
			failed = Hint(s) == Str(10029);
			Assert.Equal(failed ? 8 : 10, hat.Enhance);
		}
		Assert.True(failed);
		hat.Iab.En = 10;
		// At 10 all three routes answer 10027 and the level stays 10. The previous CommonHint is
		// clicked away first so each answer is read fresh.
		foreach (string b in new[] { "Coin", "Crystal", "Video" })
		{
			s.Run("click " + C + "CommonHint");
			s.Run("click " + P + "Hint/Enhance/" + b);
			Assert.Equal(Str(10027), CommonHint(s));
		}
		Assert.Equal(10, hat.Enhance);
		Clean();
	}

	[Fact]
	public void ShopsCoinVideoIap()
	{
		using var s = Start();
		const string S = "UI Root/UI_Shops/", I = S + "Panel/Grid/ShopItems";
		Save.Money = 50; Save.Crystal = 1;
		s.Run("click UI Root/UI_Main/Menu/1");
		Assert.Equal("Beach Shop", Label(s, S + "Title/Label"));
		Assert.Equal("Swift Seaweed", Label(s, I + "/Name"));
		Assert.Equal("x100", Label(s, I + "/V0/Price"));
		Assert.Equal("Lucky Stone", Label(s, I + "(Clone)/Name"));
		// With 50 money the first item, priced 100, refuses with 10002.
		s.Run("click " + I);
		Assert.Equal(Str(10002), CommonHint(s));
		Save.Money = 1000;
		// With 1,000 the confirm describes the buff. Buying takes 100, adds one Seaweed, shows
		// GetItemHint, marks the row Owned and updates the Money label.
		s.Run("click " + I);
		Assert.Equal("[06A2FF]Buff:Rapid auto attack for 30 s[-]\nSwift Seaweed\nBuy it?", Confirm(s));
		s.Run(Yes);
		Assert.Equal(900, Save.Money);
		Assert.Equal(1, Count(2603));
		Assert.Equal("[00FF00]Got Swift Seaweed x1", Label(s, C + "GetItemHint/Content/Text"));
		Assert.Equal("Swift Seaweed[00FF00]Owned[-]", Label(s, I + "/Name"));
		Assert.Equal("900", Label(s, S + "Money"));

		// Page 1 switches the price column from V0 to V1.
		s.Run("click " + S + "Pages/1");
		Assert.True(On(I + "/V1") && !On(I + "/V0"));
		Assert.Equal("x3", Label(s, I + "/V1/Price"));
		s.Run("click " + I); // market 4: 3 otter coins for 3 videos
		Assert.Equal("Watch videos (3 left)", Label(s, C + "BuyWindow/Video/Label"));
		Assert.Equal("Pay 3 Otter Coins", Label(s, C + "BuyWindow/Crystal/Label"));
		// One watched video stores progress 1 for market 4, and the labels count down to 2 left.
		s.Run("click " + C + "BuyWindow/Video");
		Assert.Equal("Watch a video? 3 more to go", Confirm(s));
		s.Run(Yes);
		s.Run("wait 1.2");
		Assert.Equal(1, G.GetMarketSaves(4).v1);
		Assert.Equal("2 more videos to go", Hint(s));
		Assert.Equal("Watch videos (2 left)", Label(s, C + "BuyWindow/Video/Label"));
		// Paying with one crystal fails with 10053. With ten, the price has dropped to 2, one less
		// for the video already watched; paying gives 3 coins and resets progress to 0.
		s.Run("click " + C + "BuyWindow/Crystal");
		s.Run(Yes);
		Assert.Equal(Str(10053), Hint(s));
		Save.Crystal = 10;
		s.Run("click " + C + "BuyWindow/Crystal");
		Assert.Equal("Pay 2 Otter Coins", Confirm(s));
		s.Run(Yes);
		Assert.Equal(10 - 2 + 3, Save.Crystal);
		Assert.Equal(0, G.GetMarketSaves(4).v1);
		s.Run("click " + C + "BuyWindow/Close");
		Assert.False(On(C + "BuyWindow"));
		s.Run("click " + I + "(Clone)"); // market 5: 2 starfish for 2 videos
		// Each pass watches one video. After the second, the window closes by itself and progress
		// is back to 0.
		for (int i = 0; i < 2; i++) { s.Run("click " + C + "BuyWindow/Video"); s.Run(Yes); s.Run("wait 1.2"); }
		Assert.Equal(2, Count(2605));
		Assert.Equal(0, G.GetMarketSaves(5).v1);
		Assert.False(On(C + "BuyWindow"));

		// Page 2 is the paid page: Special is shown, it has a single item and the price label is
		// empty.
		s.Run("click " + S + "Pages/2");
		s.Run("wait 0.1");
		Assert.False(On(C + "LoadingFlower"));
		Assert.True(On(S + "Special"));
		Assert.Equal("Otter Coin", Label(s, I + "/Name"));
		Assert.Equal("", Label(s, I + "/V2/Price"));
		Assert.False(On(I + "(Clone)"));
		int crystal = Save.Crystal;
		// The purchase fails with PaymentDeclined, the loading indicator hides again and crystals
		// are unchanged.
		string log = s.Run("click " + I) + s.Run("wait 0.1");
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'iap_item_6', PurchaseFailureReason: PaymentDeclined", log);
		Assert.False(On(C + "LoadingFlower"));
		Assert.Equal(crystal, Save.Crystal);

		// A paid purchase, as the store would answer it.
		var paid = new PurchaseEventArgs(new Product(new ProductDefinition("iap_item_6", ProductType.Consumable)));
		// Calling ProcessPurchase directly for iap_item_6 completes it, adds 50 crystals and one
		// each of items 1014, 2020 and 18, and updates the Crystal label.
		Assert.Equal(PurchaseProcessingResult.Complete, IapManager.Inst.ProcessPurchase(paid));
		Assert.Equal(crystal + 50, Save.Crystal);
		Assert.Equal(new[] { 1, 1, 1 }, new[] { Count(1014), Count(2020), Count(18) });
		Assert.Equal(crystal + 50 + "", Label(s, S + "Crystal"));
		s.Run("click " + S + "Close");
		Assert.False(On("UI Root/UI_Shops"));
		Clean();
	}

	[Fact]
	public void Handbook()
	{
		using var s = Start();
		const string H = "UI Root/UI_Handbook/", T = H + "Panel/Table/";
		// Clears all kill counts and marks 1014 collected, with 2 in v1 and 3 in v2.
		G.Illa_Shells.Clear();
		G.Illa_Items[1014] = new EffectValues(1014, 2, 3);
		s.Run("click UI Root/UI_Main/Menu/2");
		Assert.Equal("Collect 2/13", Label(s, H + "Clloect")); // items 4 and 1014 of 9 shells and 4 equipment
		// 2 of 13 is 15.38% in the title.
		Assert.Equal("Handbook[FFFF00](15.38%)", Label(s, H + "Title"));
		Assert.Equal("Shells(0/9)", Label(s, H + "Panel/Table/1_T"));
		Assert.Equal("Head(1/1)", Label(s, H + "Panel/Table/3_T"));
		// A shell with no kill count shows "? ? ?" for its name.
		s.Run("click " + T + "1_Monster/IllaItems(Clone)");
		Assert.True(On(H + "ShellHint"));
		Assert.Equal("? ? ?\nDef 0", Label(s, H + "ShellHint/Name"));
		s.Run("click " + H + "ShellHint/Close");
		Assert.False(On(H + "ShellHint"));

		// Once shell 1 has a kill count, the hint shows its name, a three-digit number, area,
		// level needed and drop chances. After about a second the picture switches to the hit
		// sprite.
		G.Illa_Shells[1] = new EffectValues(1, 5);
		s.Run("click " + T + "1_Monster/IllaItems(Clone)");
		Assert.Equal("Pebble Shell\nDef 0", Label(s, H + "ShellHint/Name"));
		Assert.Equal("No.001", Label(s, H + "ShellHint/No"));
		Assert.Equal("Found in   /Need Lv.1\nBeach Reef\n\nDrops\nRed Shell Piece  20.00%\nSwift Seaweed  10.00%\n", Label(s, H + "ShellHint/Dis"));
		Assert.Equal("shell_1", Sprite(s, H + "ShellHint/Pic"));
		s.Run("wait 1.1");
		Assert.Equal("shell_1_hit", Sprite(s, H + "ShellHint/Pic"));
		s.Run("click " + H + "ShellHint/Close");

		// A collected equipment entry shows v1 as the times collected and v2 as the best level. An
		// uncollected one says it is not collected yet.
		s.Run("click " + T + "3_Head/IllaItems(Clone)");
		Assert.Equal("[00FF00]Straw Hat[-]\nCollected 2 times, best +3", CommonHint(s));
		s.Run("click " + T + "4_Mid/IllaItems(Clone)");
		Assert.Equal("Sunglasses\nNot collected yet", CommonHint(s));
		s.Run("click " + H + "Close");
		Assert.False(On("UI Root/UI_Handbook"));
		Clean();
	}

	[Fact]
	public void Quests()
	{
		using var s = Start();
		const string Q = "UI Root/UI_Quest/", I = Q + "Panel/Grid/QuestItem";
		// Shell 1 at 4 of 10 kills, 2 red pieces held and a best rate of 3 finish no quest: there
		// is no dot on the menu or the first quest, and clicking it shows 10049.
		G.Illa_Shells[1] = new EffectValues(1, 4);
		Add(50, 2);
		Save.Record_CPS = 3;
		UI_Main.Inst.CheckQuestRed();
		Assert.False(On("UI Root/UI_Main/Menu/4/Dot"));
		s.Run("click UI Root/UI_Main/Menu/4");
		string list = s.Run("show " + Q + "Panel");
		foreach (string t in new[] { "Defeat Pebble Shell 4/10", "Collect Red Shell Piece 2/3", "Tap 5 times in one second (best 3)",
			"Enhance 1 items to +10 (0)", "Collect all five shell pieces" })
			Assert.Contains("/Dis: " + t, list);
		Assert.Equal("0/5", Label(s, Q + "Rate"));
		Assert.False(On(I + "/Dot"));
		s.Run("click " + I);
		Assert.Equal(Str(10049), Hint(s));
		s.Run("click " + Q + "Close");

		// At 10 kills the first quest's dot shows in the list and, after closing, on the menu
		// button.
		G.Illa_Shells[1].v1 = 10;
		s.Run("click UI Root/UI_Main/Menu/4");
		Assert.True(On(I + "/Dot"));
		s.Run("click " + Q + "Close");
		Assert.True(On("UI Root/UI_Main/Menu/4/Dot"));
		s.Run("click UI Root/UI_Main/Menu/4");
		// Claiming gives two Swift Seaweed, marks the quest complete (10048) and moves the rate to
		// 1/5, 20.00%. A second click only repeats 10048 and gives nothing more.
		s.Run("click " + I);
		Assert.Equal("[00FF00]Got Swift Seaweed x2", Label(s, C + "GetItemHint/Content/Text"));
		Assert.Equal(2, Count(2603));
		Assert.True(On(I + "/Check") && !On(I + "/Dot"));
		Assert.Equal(Str(10048), Label(s, I + "/Complete"));
		Assert.Equal("1/5", Label(s, Q + "Rate"));
		Assert.Equal("Quests[FFFF00](20.00%)", Label(s, Q + "Title"));
		s.Run("click " + I);
		Assert.Equal(Str(10048), Hint(s));
		Assert.Equal(2, Count(2603));
		s.Run("click " + I + "(Clone)"); // collect 3 red pieces: 2 held
		Assert.Equal(Str(10049), Hint(s));
		s.Run("click " + Q + "Close");
		// With nothing left to claim, the menu dot is gone.
		Assert.False(On("UI Root/UI_Main/Menu/4/Dot"));
		Clean();
	}

	[Fact]
	public void Settings()
	{
		using var s = Start();
		const string T = "UI Root/UI_Settings/";
		s.Run("click UI Root/UI_Main/Menu/3");
		Assert.Equal("Settings", Label(s, T + "Title"));
		// The selected language button shows its Bt. Picking 0 sets LanguageSet and retitles the
		// window at once.
		Assert.True(On(T + "Lan/1/Bt") && !On(T + "Lan/0/Bt"));
		s.Run("click " + T + "Lan/0");
		Assert.Equal(0, Save.LanguageSet);
		Assert.Equal("設定", Label(s, T + "Title"));
		Assert.True(On(T + "Lan/0/Bt") && !On(T + "Lan/1/Bt"));
		// The sliders write BGM_Volume and Sound_Volume directly.
		s.Run("slide " + T + "Bgm 0.3");
		s.Run("slide " + T + "Sound 0.6");
		Assert.Equal(0.3f, Save.BGM_Volume, 3);
		Assert.Equal(0.6f, Save.Sound_Volume, 3);
		// The FB button asks first; the link opens only on Yes.
		s.Run("click " + T + "FB");
		Assert.Contains("facebook.com/LanleLio2017", Confirm(s));
		Assert.Contains("OpenURL https://www.facebook.com/LanleLio2017/", s.Run(Yes));
		// Closing Settings refreshes the main menu labels into the chosen language. Picking 2 and
		// then 1 ends back in language 1.
		s.Run("click " + T + "Close");
		Assert.False(On("UI Root/UI_Settings"));
		Assert.Equal("口袋", Label(s, "UI Root/UI_Main/Menu/0/Label"));
		s.Run("click UI Root/UI_Main/Menu/3");
		s.Run("click " + T + "Lan/2");
		Assert.Equal(2, Save.LanguageSet);
		s.Run("click " + T + "Lan/1");
		s.Run("click " + T + "Close");
		Assert.Equal("Pocket", Label(s, "UI Root/UI_Main/Menu/0/Label"));
		Clean();
	}

	[Fact]
	public void QuickItemsAndBuffs()
	{
		using var s = Start();
		const string Q = "UI Root/UI_Main/QuickItems/Grid/Item", B = "UI Root/UI_Main/Buffs/";
		OtterController oc = UI_Main.Inst.otterController;
		foreach (ushort id in new ushort[] { 2603, 2604, 2605, 2606 }) Add(id, 1);
		// The quick bar shows the first usable item, 2603, with its amount.
		UI_Main.Inst.CheckQuickItems();
		Assert.Equal("q_2603", Sprite(s, Q));
		Assert.Equal("x1", Label(s, Q + "/Amount"));
		s.Run("click " + Q);
		Assert.Equal("Use Swift Seaweed\n(Rapid auto attack for 30 s)?", Confirm(s));
		// Using it takes the item, plays SkillAni2, sets AtkDelay to 0.2, adds a buff icon and
		// moves the next item up.
		s.Run(Yes);
		Assert.True(On(C + "SkillAni2"));
		Assert.Equal(0, Count(2603));
		Assert.Equal(0.2f, oc.AtkDelay, 3);
		Assert.Equal("q_2603", Sprite(s, B + "Buff"));
		Assert.Equal("q_2604", Sprite(s, Q)); // the next quick item moved up
		s.Run("wait 1.1");
		Assert.False(On(C + "SkillAni2"));
		// Using the other three sets AtkRate 2, MoneyRate 3 and ExpRate 2. The empty bar hides and
		// four buff timers are shown.
		for (int i = 0; i < 3; i++) { s.Run("click " + Q); s.Run(Yes); }
		Assert.Equal(2f, BuffManager.AtkRate);
		Assert.Equal(3f, BuffManager.MoneyRate);
		Assert.Equal(2f, BuffManager.ExpRate);
		Assert.False(On("UI Root/UI_Main/QuickItems"));
		Assert.Equal(4, s.Run("show " + B).Split('\n').Count(l => l.Contains("/Time: ")));
		// The shown time drops by about one second per second waited.
		float t = float.Parse(Label(s, B + "Buff/Time").TrimEnd('s'));
		s.Run("wait 1");
		Assert.InRange(float.Parse(Label(s, B + "Buff/Time").TrimEnd('s')), t - 1.1f, t - 0.9f);
		// Thirty seconds after use the speed buff ends: AtkDelay returns to 999, AtkRate to 1 and
		// its icon goes, while MoneyRate still holds.
		s.Run("wait 29");
		Assert.Equal(999f, oc.AtkDelay);
		Assert.Equal(1f, BuffManager.AtkRate);
		Assert.Equal(3f, BuffManager.MoneyRate);
		Assert.False(On(B + "Buff"));
		// Thirty seconds later the money and exp buffs end too, and no timers are left.
		s.Run("wait 30");
		Assert.Equal(1f, BuffManager.MoneyRate);
		Assert.Equal(1f, BuffManager.ExpRate);
		Assert.DoesNotContain("/Time: ", s.Run("show " + B));
		// One favourite stack of 99 and one plain stack of 1 make 100 in total.
		Add(2603, 99).Iab.Fav = true;
		Add(2603, 1);
		ItemManager.UseItemTotaly(2603, 5, true); // more than the stacks not kept as favourite: none used
		Assert.Equal(100, Count(2603));
		Clean();
	}

	[Fact]
	public void AdItemOffer()
	{
		using var s = Start();
		const string A = "UI Root/UI_Main/Otter/ADItem";
		ADItems ad = UI_Main.Inst.otterController.aDItems;
		// Reads the private fields ran, counter and ranItem by reflection. Each tap adds one to
		// counter, and the offer shows when counter reaches ran.
		FieldInfo ran = typeof(ADItems).GetField("ran", BindingFlags.NonPublic | BindingFlags.Instance);
		FieldInfo counter = typeof(ADItems).GetField("counter", BindingFlags.NonPublic | BindingFlags.Instance);
		FieldInfo item = typeof(ADItems).GetField("ranItem", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.False(On(A));
		Assert.InRange((int)ran.GetValue(ad), 100, 999);
		int c0 = (int)counter.GetValue(ad);
		s.Run("tap 3");
		Assert.Equal(c0 + 3, (int)counter.GetValue(ad));
		// Worked through: with ran 500, counter goes to 498. The first tap makes 499 and nothing
		// shows; the second makes 500 and the offer shows ranItem's Art2D sprite.
		counter.SetValue(ad, (int)ran.GetValue(ad) - 2);
		s.Run("tap");
		Assert.False(On(A));
		s.Run("tap");
		Assert.True(On(A));
		ItemData offered = (ItemData)item.GetValue(ad);
		Assert.Equal(offered.Art2D, Sprite(s, A));
		s.Run("click " + A);
		Assert.EndsWith(Str(10071), Confirm(s));
		Assert.Contains(offered.GetName(), Confirm(s));
		// Refusing hides the offer, resets counter to 0 and draws a new ran in 200..599, a
		// narrower range than the first 100..999.
		s.Run(No);
		Assert.False(On(A));
		Assert.Equal(0, (int)counter.GetValue(ad));
		Assert.InRange((int)ran.GetValue(ad), 200, 599);

		// Accepting plays a video. After 1.2 s the item count, crystals or money has risen,
		// GetItemHint starts with 10005 and the item's name, and counter is back to 0.
		counter.SetValue(ad, (int)ran.GetValue(ad) - 1);
		s.Run("tap");
		Assert.True(On(A));
		offered = (ItemData)item.GetValue(ad);
		int before = Count(offered.ID) + Save.Crystal + Save.Money;
		s.Run("click " + A);
		s.Run(Yes);
		s.Run("wait 1.2");
		Assert.True(Count(offered.ID) + Save.Crystal + Save.Money > before);
		Assert.StartsWith("[00FF00]" + Str(10005) + " " + offered.GetName(), Label(s, C + "GetItemHint/Content/Text"));
		Assert.False(On(A));
		Assert.Equal(0, (int)counter.GetValue(ad));
		Clean();
	}
}
