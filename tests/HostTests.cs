// Issue 5: the game's jobs through the host's commands, one short test a job.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.iOS;
using Xunit;

/// <summary>
/// Drives the game through TestScene text commands and then reads the save, the active objects and
/// the labels. Each test builds its own scene and ends with Clean, which fails if the engine
/// recorded any exception during the run.
/// </summary>
public class HostTests
{
	static PlayerSaveData Save { get { return GameMain.saveData; } }
	static ShellInst Shell { get { return UI_Main.Inst.shellInst; } }
	static string Str(uint id) { return DataTableManager.GetTableString(id); }
	static string Label(TestScene s, string path) { return s.Find(path).GetComponent<UILabel>().text; }
	/// <summary>
	/// The scene argument is not used; HostGame answers whether the object at the path is active.
	/// </summary>
	static bool On(TestScene s, string path) { return HostGame.Active(path); }
	static string Hint(TestScene s) { return Label(s, "UI Root/UI_Common/FloatHint/Content/Text"); }
	/// <summary>
	/// Total kills across all shells, summed from the v1 count that Illa_Shells keeps for each
	/// shell id.
	/// </summary>
	static int Kills() { return GameMain.Inst.Illa_Shells.Values.Sum(v => v.v1); }

	// The shell at 1 HP: one tap takes it to 0, the next kills it; then the death fade and the next shell.
	static void Kill(TestScene s)
	{
		Shell.Hp = 1;
		s.Run("tap 2");
	}

	// Meets the stage's boss conditions (kinds 1 level, 2 shells killed, 3 items owned).
	static void Meet(ushort stage)
	{
		// Each slot is (kind, p1, p2). Kind 1 raises Lv to at least p1 and never lowers it, kind 2
		// sets shell p1's kill count to p2, and kind 3 adds p2 of item p1.
		StageData d = DataTableManager.GetStageData(stage);
		var cons = new[] { (d.Con1, d.Con1_p1, d.Con1_p2), (d.Con2, d.Con2_p1, d.Con2_p2), (d.Con3, d.Con3_p1, d.Con3_p2) };
		foreach (var (k, a, b) in cons)
		{
			if (k == 1) Save.Lv = Math.Max(Save.Lv, a);
			if (k == 2) GameMain.Inst.Illa_Shells[a] = new EffectValues(a, b);
			if (k == 3) ItemManager.AddItem(ItemManager.CreateItem(a, b));
		}
	}

	/// <summary>
	/// Fails the test if any exception was recorded while the scene ran.
	/// </summary>
	static void Clean() { Assert.Empty(Engine.Exceptions); }

	[Fact]
	public void StartAndLogin()
	{
		using var s = new TestScene();
		// The start button is hidden at first and appears after about 1.2 seconds.
		Assert.False(On(s, "UI Root/UI_Login/ClickToStart"));
		s.Run("wait 1.2");
		Assert.Contains("UI Root/UI_Login/ClickToStart [button] (click)", s.Run("show UI Root/UI_Login"));
		s.Run("click UI Root/UI_Login/ClickToStart");
		s.Run("wait 0.5");
		// A new player gets a UID in 10000..19998, item 4 in the hand slot and LanguageSet 1.
		Assert.InRange(Save.UID, 10000, 19998);
		Assert.Equal(4, GameMain.Inst.ItemPack[Save.Equip_Hand].Id);
		Assert.Equal(1, Save.LanguageSet);
		Assert.Null(HostGame.Find("UI Root/UI_Login"));
		// The dialog types its text out over time, so half a second later the label must be
		// longer.
		string typed = Label(s, "UI Root/UI_Dialog/Text");
		s.Run("wait 0.5");
		Assert.True(Label(s, "UI Root/UI_Dialog/Text").Length > typed.Length);
		// Clicks through the dialog at most 100 times, so a dialog that never closes fails the
		// test instead of looping forever.
		for (int i = 0; i < 100 && On(s, "UI Root/UI_Dialog"); i++) s.Run("click UI Root/UI_Dialog");
		Assert.False(On(s, "UI Root/UI_Dialog"));
		Assert.True(Save.mission1);
		Assert.Contains("UI Root/UI_Main/Status/Lv: Level 1", s.Run("show UI Root/UI_Main"));
		Clean();
	}

	// Language from the system (Japanese and Chinese branches), and the sound calls: BGM at login, a hit, the menu button.
	[Fact]
	public void SystemLanguageAndSounds()
	{
		// Japanese maps to LanguageSet 2 and ChineseTraditional to 0. Only the second pass goes on
		// to check sound. The finally block puts English back, since the next scene reads the same
		// systemLanguage.
		foreach (var (lang, set) in new[] { (SystemLanguage.Japanese, 2), (SystemLanguage.ChineseTraditional, 0) })
		{
			Application.systemLanguage = lang;
			try
			{
				using var s = new TestScene();
				s.Login();
				Assert.Equal(set, Save.LanguageSet);
				if (set != 0) continue;
				// After login the main BGM loops on clip bgm_002. Each sound is then checked
				// through UIPlaySound.lastPlayed: a tap plays hit1 and Menu/3 plays bt.
				AudioSource bgm = s.Find("GameMain/SoundManager/MainBGM").GetComponent<AudioSource>();
				Assert.True(bgm.isPlaying && bgm.loop);
				Assert.Equal("bgm_002", bgm.clip.name);
				UIPlaySound sound = SoundManager.Inst.GetComponent<UIPlaySound>();
				s.Run("tap");
				Assert.Equal("hit1", sound.lastPlayed);
				s.Run("click UI Root/UI_Main/Menu/3");
				Assert.Equal("bt", sound.lastPlayed);
				Clean();
			}
			finally { Application.systemLanguage = SystemLanguage.English; }
		}
	}

	[Fact]
	public void Attacking()
	{
		using var s = new TestScene();
		s.Login();
		OtterController oc = UI_Main.Inst.otterController;
		oc.DpsDelay = 1000; // taps only
		// A million HP keeps the shell alive through every tap until Kill lowers it.
		Shell.Hp = Shell.Hp_Max = 1000000;
		int money = Save.Money;
		// At the start each hit pays 1, so three taps give money + 3.
		s.Run("tap 3");
		Assert.Equal(money + 3, Save.Money);
		Assert.True(UI_Main.Inst._progress.fillAmount < 1);
		Assert.Matches(@"DamagePool/Dmg/Text: \d+", s.Run("show UI Root/UI_Main/DamagePool"));
		Assert.Contains("UI Root/UI_Main/Status/Money: " + (money + 3) + "$", s.Run("show UI Root/UI_Main/Status"));
		oc.DpsDelay = 3;
		// The short wait comes before the baseline, so the money read next is taken after the
		// delay change.
		s.Run("wait 0.1");
		money = Save.Money;
		s.Run("wait 3.1"); // the timed attack, every DpsDelay (3 s)
		Assert.True(Save.Money > money);
		oc.DpsDelay = 1000;
		oc.AtkDelay = 0.5f; // the auto attack, as the speed buff sets it
		s.Run("wait 0.1");
		money = Save.Money;
		s.Run("wait 2");
		// With AtkDelay 0.5, about four auto attacks land in 2 s; the range money+3..money+5
		// allows one hit either way for frame timing.
		Assert.InRange(Save.Money, money + 3, money + 5);
		// One exp short of the next level, a single tap levels up to 2 and turns on the Exp
		// effect.
		Save.Exp = Save.GetNextExp() - 1;
		s.Run("tap");
		Assert.Equal(2, Save.Lv);
		Assert.True(On(s, "UI Root/UI_Main/Status/Exp/Eff"));
		int kills = Kills();
		// A kill adds one to Kills and shows hint 10055. After 0.6 s the next shell is at full HP
		// and fully opaque.
		Kill(s);
		Assert.Equal(kills + 1, Kills());
		Assert.Equal(Str(10055), Hint(s));
		s.Run("wait 0.6");
		Assert.True(Shell.Hp > 0 && Shell.Hp == Shell.Hp_Max && Shell.sprite.alpha == 1);
		foreach (ushort id in new ushort[] { 19, 20, 35 })
		{
			// Each of NPCs 19, 20 and 35 must drop something when killed. Its drop shows in
			// DropPool, hint 10005 appears after 0.6 s, and the drop is gone a second later.
			int items = GameMain.Inst.ItemPack.Values.Sum(i => i.Amount) + Save.Crystal; // crystals (2601) are not kept in the pocket
			Shell.Init(DataTableManager.GetNpcData(id));
			Kill(s);
			Assert.True(GameMain.Inst.ItemPack.Values.Sum(i => i.Amount) + Save.Crystal > items);
			Assert.Contains("UI Root/UI_Main/DropPool/Drop [", s.Run("show UI Root/UI_Main/DropPool"));
			s.Run("wait 0.6");
			Assert.StartsWith(Str(10005), Hint(s));
			s.Run("wait 1");
			Assert.DoesNotContain("Drop [", s.Run("show UI Root/UI_Main/DropPool"));
		}
		Shell.Init(DataTableManager.GetNpcData(1));
		Shell.Hp = 1000000;
		// At the stated 15% per hit, the chance that none of the 40 taps shows the hit line is
		// 0.85^40, about 0.15%.
		s.Run("tap 40");
		Assert.Equal(Str(14001), Label(s, "UI Root/UI_Main/littlemsg")); // the shell's hit line, on 15% of hits
		// Three taps from int.MaxValue - 1 would go 2 past int.MaxValue.
		Save.Money = int.MaxValue - 1;
		s.Run("tap 3");
		Assert.Equal(int.MaxValue, Save.Money); // kept at the most, not reset
		Clean();
	}

	[Fact]
	public void BossWin()
	{
		using var s = new TestScene();
		s.Login();
		// Once stage 1's conditions are met, the next kill brings the boss: hint 10076 and the
		// boss timer appear. Killing the boss raises MaxStage to 2, stores 2 in stage 1's save,
		// hides the timer and starts a fade that is gone within 4 s.
		Meet(1);
		Kill(s);
		s.Run("wait 0.6");
		Assert.Equal(Str(10076), Hint(s));
		Assert.Contains("Boss Timer:", s.Run("show UI Root/UI_Common/BossTimer"));
		Kill(s);
		Assert.Equal(2, Save.MaxStage);
		Assert.Equal(2, GameMain.Inst.GetStageSaves(1).v1);
		Assert.True(On(s, "UI Root/UI_Common/FadeOutWindow"));
		Assert.False(On(s, "UI Root/UI_Common/BossTimer"));
		s.Run("wait 4");
		Assert.False(On(s, "UI Root/UI_Common/FadeOutWindow"));
		StageData d = DataTableManager.GetStageData(1);
		// The stage reward is then in the pocket and named in GetItemHint. Closing that hint
		// offers the new map (string 25002), and Go opens the map with area 2 unlocked.
		Assert.True(d.Reward != 0 && ItemManager.GetItemAmount(d.Reward) >= d.RewardAmount);
		Assert.Contains(DataTableManager.GetItemData(d.Reward).GetName(), Label(s, "UI Root/UI_Common/GetItemHint/Content/Text"));
		s.Run("click UI Root/UI_Common/GetItemHint");
		Assert.Contains(Str(25002), Label(s, "UI Root/UI_Common/NewMap/Content/Text"));
		s.Run("click UI Root/UI_Common/NewMap/Content/Go");
		Assert.True(On(s, "UI Root/UI_Main/Map"));
		Assert.False(On(s, "UI Root/UI_Main/Map/Area_2/Lock"));
		Clean();
	}

	[Fact]
	public void BossTimeout()
	{
		using var s = new TestScene();
		s.Login();
		Meet(1);
		Kill(s);
		s.Run("wait 0.6");
		Assert.True(On(s, "UI Root/UI_Common/BossTimer"));
		UI_Main.Inst.otterController.DpsDelay = 1000; // no timed hits on the boss
		// Waits ParmC seconds plus half a second so the timer runs out. Hint 10075 shows and stage
		// 1's save stays at 1.
		s.Run("wait " + (DataTableManager.GetBossData(1).ParmC + 0.5f));
		Assert.False(On(s, "UI Root/UI_Common/BossTimer"));
		Assert.Equal(Str(10075), Hint(s));
		Assert.Equal(1, GameMain.Inst.GetStageSaves(1).v1);
		// After a failed boss, a later kill brings the BossBt button; clicking it hides the button
		// and restarts the timed fight.
		Kill(s);
		s.Run("wait 0.6");
		Assert.True(On(s, "UI Root/UI_Main/BossBt"));
		s.Run("click UI Root/UI_Main/BossBt");
		Assert.True(On(s, "UI Root/UI_Common/BossTimer"));
		Assert.False(On(s, "UI Root/UI_Main/BossBt"));
		Clean();
	}

	[Fact]
	public void Map()
	{
		using var s = new TestScene();
		s.Login();
		s.Run("click UI Root/UI_Main/MapBt");
		// At stage 1, area 1 is unlocked, area 2 is locked, and Area_6 is not listed at all.
		string map = s.Run("show UI Root/UI_Main/Map");
		Assert.DoesNotContain("Area_1/Lock", map);
		Assert.Contains("Area_2/Lock", map);
		Assert.DoesNotContain("Area_6", map);
		Assert.StartsWith(Str(10012), Label(s, "UI Root/UI_Main/Map/Condiction"));
		// Clicking a locked area only shows a CommonHint and leaves CurrentStage at 1.
		s.Run("click UI Root/UI_Main/Map/Area_2");
		Assert.Equal("關卡未解鎖", Label(s, "UI Root/UI_Common/CommonHint/Content/Text"));
		s.Run("click UI Root/UI_Common/CommonHint");
		Assert.False(On(s, "UI Root/UI_Common/CommonHint"));
		Assert.Equal(1, Save.CurrentStage);
		// With MaxStage 2 the same click moves to stage 2. After the map closes, the background
		// becomes Area_2 and shellGroup holds only NPCs whose Area lists 2.
		Save.MaxStage = 2;
		s.Run("click UI Root/UI_Main/Map/Area_2");
		Assert.Equal(2, Save.CurrentStage);
		Assert.StartsWith("Go ", Hint(s));
		s.Run("click UI Root/UI_Main/Map/Close");
		Assert.False(On(s, "UI Root/UI_Main/Map"));
		Assert.Equal("Area_2", UI_Main.Inst._background.GetChild(0).name);
		Assert.All(UI_Main.Inst.shellGroup, n => Assert.Contains((ushort)2, n.Area));
		Clean();
	}

	[Fact]
	public void MoneyUpgrade()
	{
		using var s = new TestScene();
		s.Login();
		UI_Main.Inst.otterController.DpsDelay = 1000; // no timed hits adding money
		Save.Lv = 3;
		Save.Money = 0;
		// The cost is the exp still needed times Lv / 3 in integer division, so at level 3 it
		// equals the missing exp. With 0 money the confirm shows hint 10002 and the level stays 3.
		int cost = (Save.GetNextExp() - Save.Exp) * (Save.Lv / 3);
		s.Run("click UI Root/UI_Main/Status/Upgrade");
		Assert.Contains(cost.ToString("N0"), Label(s, "UI Root/UI_Common/ConfirmWindow/Content/Text"));
		s.Run("click UI Root/UI_Common/ConfirmWindow/Content/Yes");
		Assert.Equal(Str(10002), Hint(s));
		Assert.Equal(3, Save.Lv);
		// With cost + 5, exactly cost is taken, the level goes to 4 and Exp resets to 0.
		Save.Money = cost + 5;
		s.Run("click UI Root/UI_Main/Status/Upgrade");
		s.Run("click UI Root/UI_Common/ConfirmWindow/Content/Yes");
		Assert.Equal(4, Save.Lv);
		Assert.Equal(5, Save.Money);
		Assert.Equal(0, Save.Exp);
		Clean();
	}

	[Fact]
	public void OfflineRewards()
	{
		using var s = new TestScene();
		s.Login();
		// A last check 30 minutes ago makes resume show the offline window with 30 in its message,
		// pay money and pause the otter.
		Save.OfflineCheck = DateTime.Now.AddMinutes(-30).Ticks;
		int money = Save.Money;
		s.Run("pause");
		s.Run("resume");
		Assert.True(On(s, "UI Root/UI_Offline"));
		Assert.Contains("30", Label(s, "UI Root/UI_Offline/Main/DeMsg"));
		Assert.True(Save.Money > money);
		Assert.True(UI_Main.Inst.otterController.IsPause);
		s.Run("click UI Root/UI_Offline/Main/Close");
		Assert.Null(HostGame.Find("UI Root/UI_Offline"));
		// Two days back, the window still shows 360, not the full time away.
		Save.OfflineCheck = DateTime.Now.AddDays(-2).Ticks;
		s.Run("pause");
		s.Run("resume");
		Assert.Contains("360", Label(s, "UI Root/UI_Offline/Main/DeMsg"));
		Clean();
	}

	[Fact]
	public void EscapeConfirm()
	{
		using var s = new TestScene();
		s.Login();
		// Escape asks to exit. No closes the window without quitting, and only Yes sets
		// QuitRequested.
		s.Run("key Escape");
		Assert.Equal("Exit The Game?", Label(s, "UI Root/UI_Common/ConfirmWindow/Content/Text"));
		s.Run("click UI Root/UI_Common/ConfirmWindow/Content/No");
		Assert.False(On(s, "UI Root/UI_Common/ConfirmWindow"));
		Assert.False(Engine.QuitRequested);
		s.Run("key Escape");
		s.Run("click UI Root/UI_Common/ConfirmWindow/Content/Yes");
		Assert.True(Engine.QuitRequested);
		Clean();
	}

	[Fact]
	public void PauseAndFocus()
	{
		using var s = new TestScene();
		s.Login();
		Save.Money = 777;
		// Pause schedules exactly one local notification, with one of strings 15001..15003, due
		// more than 399 minutes later. It also writes the save as JSON under the PlayerPrefs key
		// "PlayerSaveData". Resume cancels the notification.
		Assert.Contains("-- OnApplicationPause --", s.Run("pause"));
		LocalNotification n = Assert.Single(NotificationServices.scheduledLocalNotifications);
		Assert.Contains(n.alertBody, new[] { Str(15001), Str(15002), Str(15003) });
		Assert.True(n.fireDate > DateTime.Now.AddMinutes(399));
		Assert.Contains("\"Money\":777", PlayerPrefs.GetString("PlayerSaveData"));
		Assert.Contains("-- OnApplicationFocus --", s.Run("resume"));
		Assert.Empty(NotificationServices.scheduledLocalNotifications);
		Clean();
	}

	[Fact]
	public void SavingAcrossStarts()
	{
		using var s = new TestScene();
		s.Login();
		s.Run("tap 3");
		Kill(s);
		Save.MaxStage = 3;
		s.Run("wait 1");
		// Records state after some play, quits, then starts the same scene again. The second login
		// must skip the opening dialog and bring back UID, money, kill counts, pocket size, hand
		// item and MaxStage.
		int uid = Save.UID, money = Save.Money, kills = Kills(), items = GameMain.Inst.ItemPack.Count, hand = Save.Equip_Hand;
		s.Run("quit");
		Assert.True(Engine.QuitRequested);
		s.Start();
		s.Run("wait 1.2");
		s.Run("click UI Root/UI_Login/ClickToStart");
		s.Run("wait 2.5");
		Assert.False(On(s, "UI Root/UI_Dialog"));
		Assert.Equal(uid, Save.UID);
		Assert.Equal(money, Save.Money);
		Assert.Equal(kills, Kills());
		Assert.Equal(items, GameMain.Inst.ItemPack.Count);
		Assert.Equal(hand, Save.Equip_Hand);
		Assert.Equal(3, Save.MaxStage);
		Clean();
	}
}
