// Data tables and the download queue (issues 3 and 4).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks DataTableManager three ways: table text is parsed into rows, bad text fails without
/// losing the loaded rows, and the tables loaded from Resources hold every id the game looks up. A
/// separate test checks PriorityQueue ordering.
/// </summary>
public class DataTests
{
	// Loads the shipped tables the way GameMain.LoadTableFromResources does.
	static void LoadShipped()
	{
		foreach (EnumDataTables t in Enum.GetValues(typeof(EnumDataTables)))
		{
			var file = Resources.Load("json/" + t.RetrieveEnum<EnumClassValue>().FileName, typeof(TextAsset)) as TextAsset;
			if (file != null) DataTableManager.Instance.LoadIntoTable(t, file.text);
		}
		GameMain.saveData = new PlayerSaveData();
	}

	[Fact]
	public void TableTextBecomesRows()
	{
		// Sample rows replace the effect and NPC tables for this test only. The finally block
		// clears the log callback and reloads the shipped tables, so later tests see the real
		// data.
		try
		{
			var m = DataTableManager.Instance;
			// Kind can be given by name ("Damage") or by number (4 is read back as GetExp). Both
			// rows share Group 151, so the group query must yield 7 and then 8.
			m.LoadIntoTable(EnumDataTables.EffectData, "[{\"ID\":7,\"Group\":151,\"Kind\":\"Damage\",\"ParmA\":2,\"ParmD\":150000},{\"ID\":8,\"Group\":151,\"Kind\":4}]");
			EffectData e = DataTableManager.GetEffDataData(7);
			Assert.Equal(eEffectKind.Damage, e.Kind);
			Assert.Equal((ushort)2, e.ParmA);
			Assert.Equal(150000u, e.ParmD);
			Assert.Equal(eEffectKind.GetExp, DataTableManager.GetEffDataData(8).Kind);
			Assert.Equal(new ushort[] { 7, 8 }, DataTableManager.GetEffectGroup(151).Select(x => x.ID));

			// NPC 3 lists areas 1 and 2 and NPC 4 lists only area 2, so stage 1 yields {3} and
			// stage 2 yields {3, 4}. An empty Drops array must give an empty drop list, not null.
			m.LoadIntoTable(EnumDataTables.NpcData, "[{\"ID\":3,\"Hp\":12,\"Area\":[1,2],\"Drops\":[{\"ID\":50,\"v1\":200},{\"ID\":51,\"v1\":5}]},{\"ID\":4,\"Area\":[2],\"Drops\":[]}]");
			NpcData n = DataTableManager.GetNpcData(3);
			Assert.Equal(12u, n.Hp);
			Assert.Equal(new[] { 50, 51 }, n.GetDropItemList().Select(d => (int)d.ID));
			Assert.Equal(new[] { 200, 5 }, n.GetDropItemList().Select(d => d.v1));
			Assert.Empty(DataTableManager.GetNpcData(4).GetDropItemList());
			Assert.Equal(new ushort[] { 3 }, DataTableManager.ParseStageNpc(1).Select(x => x.ID));
			Assert.Equal(new ushort[] { 3, 4 }, DataTableManager.ParseStageNpc(2).Select(x => x.ID));

			var errors = new List<string>();
			// Collects only Error-level log lines, so the failed parse below can be counted.
			Application.RegisterLogCallback((text, stack, type) => { if (type == LogType.Error) errors.Add(text); });
			// Text that is not JSON must log exactly one error, prefixed with the table's file
			// name "npc". The rows loaded before it stay, so NPC 3 is still found.
			m.LoadIntoTable(EnumDataTables.NpcData, "not json");
			Assert.StartsWith("LoadIntoTable npc : ", Assert.Single(errors));
			Assert.NotNull(DataTableManager.GetNpcData(3));

			// GetEnumDataTables maps a file name back to its table and returns None for an unknown
			// name.
			Assert.Equal(EnumDataTables.NpcData, EnumClassValue.GetEnumDataTables("npc"));
			Assert.Equal(EnumDataTables.None, EnumClassValue.GetEnumDataTables("nope"));
		}
		finally { Application.RegisterLogCallback(null); LoadShipped(); }
	}

	[Fact]
	public void QueueKeepsPriorityThenArrivalOrder()
	{
		// Higher priority comes first (c at 5 before a and b at 1), and equal priorities keep
		// their enqueue order (a before b). Item past the end gives null, and Dequeue removes a
		// named element from any position, not only the front.
		var q = new PriorityQueue<string>();
		Assert.Null(q.Front);
		q.Enqueue("a", 1);
		q.Enqueue("b", 1);
		q.Enqueue("c", 5);
		Assert.Equal(3, q.Count);
		Assert.Equal(new[] { "c", "a", "b", null }, new[] { q.Item(0), q.Item(1), q.Item(2), q.Item(3) });
		q.Dequeue("a");
		Assert.Equal(new[] { "c", "b" }, new[] { q.Item(0), q.Item(1) });
		q.Dequeue("c");
		q.Dequeue("b");
		Assert.Null(q.Front);
		Assert.Equal(0, q.Count);
	}

	/// <summary>
	/// Inclusive at both ends: Range(50, 54) gives 50, 51, 52, 53, 54.
	/// </summary>
	static IEnumerable<int> Range(int from, int to) { return Enumerable.Range(from, to - from + 1); }

	[Fact]
	public void ShippedTablesHoldEveryNamedId()
	{
		LoadShipped();

		// Ids the code names.
		var items = new[] { 4, 18, 1014, 2003, 2020 }.Concat(Range(50, 54)).Concat(Range(2601, 2608));
		foreach (int id in items) Assert.NotNull(DataTableManager.GetItemData((uint)id));
		foreach (int id in new[] { 19, 20, 35 }) Assert.NotNull(DataTableManager.GetNpcData((uint)id));
		foreach (ushort g in new ushort[] { 120, 151, 152, 153, 10002 }) Assert.NotEmpty(DataTableManager.GetEffectGroup(g));
		// These ids are skipped inside 10001..10076; every other id in that range must exist as a
		// string.
		var unused = new[] { 10004, 10013, 10031, 10032, 10039, 10052 };
		// The string-id list keeps growing through the test: stage names, NPC names and hit lines,
		// item names and effect descriptions are added before the language check at the end.
		var strings = Range(10001, 10076).Except(unused).Concat(Range(10501, 10503)).Concat(Range(15001, 15003))
			.Concat(Range(25001, 25006)).Concat(new[] { 2022, 2601, 1014, 2020, 18 }).Select(i => (uint)i).ToList();

		// Each stage: shells, a boss on one of them, a name; each row's references.
		for (ushort s = 1; s <= 6; s++)
		{
			// Each stage 1..6 needs shells and a boss effect with positive ParmC and ParmD. ParmC
			// is also the number of seconds HostTests.BossTimeout waits out. ParmB must name an
			// existing NPC, and a non-zero Reward must be an existing item.
			Assert.NotEmpty(DataTableManager.ParseStageNpc(s));
			EffectData boss = DataTableManager.GetBossData(s);
			Assert.True(boss.ParmC > 0 && boss.ParmD > 0);
			Assert.NotNull(DataTableManager.GetNpcData(boss.ParmB));
			StageData sd = DataTableManager.GetStageData(s);
			strings.Add(sd.NameID);
			if (sd.Reward != 0) Assert.NotNull(DataTableManager.GetItemData(sd.Reward));
		}
		var allStages = Range(1, 6).Select(s => DataTableManager.GetStageData((uint)s)).ToList();
		// Condition kinds 1, 2 and 3 must each appear in at least one condition slot of at least
		// one stage.
		foreach (byte kind in new byte[] { 1, 2, 3 })
			Assert.Contains(allStages, sd => sd.Con1 == kind || sd.Con2 == kind || sd.Con3 == kind);
		foreach (NpcData n in DataTableManager.GetAllNpc())
		{
			strings.Add(n.NameID);
			if (n.HitDia != 0) strings.Add(n.HitDia);
			foreach (EffectValues d in n.GetDropItemList()) Assert.NotNull(DataTableManager.GetItemData(d.ID));
		}
		foreach (byte kind in new byte[] { 1, 2, 3, 7 })
			foreach (ItemData i in DataTableManager.GetItemByKind(kind))
			{
				strings.Add(i.NameID);
				// Eff 0 means the item has no effect row, so there is no description to check.
				if (i.Eff != 0) strings.Add(DataTableManager.GetEffDataData(i.Eff).Discript);
			}
		// The kind-7 items must map to exactly four different effect kinds.
		var buffKinds = DataTableManager.GetItemByKind(7).Select(i => DataTableManager.GetEffDataData(i.Eff).Kind).Distinct();
		Assert.Equal(4, buffKinds.Count());
		// Groups 151 to 153 name items in ParmA. Group 120 names items in ParmD, and its ParmA
		// values must be exactly 1, 2, 3, 4, 7 in that order. Group 10002 holds string ids in
		// ParmA.
		foreach (ushort g in new ushort[] { 151, 152, 153 })
			foreach (EffectData e in DataTableManager.GetEffectGroup(g)) Assert.NotNull(DataTableManager.GetItemData(e.ParmA));
		foreach (EffectData e in DataTableManager.GetEffectGroup(120))
		{
			strings.Add(e.Discript);
			Assert.NotNull(DataTableManager.GetItemData(e.ParmD));
		}
		Assert.Equal(new ushort[] { 1, 2, 3, 4, 7 }, DataTableManager.GetEffectGroup(120).Select(e => e.ParmA));
		strings.AddRange(DataTableManager.GetEffectGroup(10002).Select(e => (uint)e.ParmA));
		// Stage 1 must have shop rows for both values 0 and 1 of the second argument.
		for (byte p = 0; p < 2; p++) Assert.NotEmpty(DataTableManager.GetShopsDataByStage(1, p));
		Assert.NotEmpty(DataTableManager.GetIapData());

		// Every string in three languages with the same placeholders.
		var placeholders = new Regex("%[abcdv]");
		// Each string is read in languages 0, 1 and 2 by switching LanguageSet. Every text must be
		// non-empty, and all three must have the same sorted list of placeholders: "%v %a" matches
		// "%a %v", but a text missing its %a does not.
		foreach (uint id in strings)
		{
			var texts = new List<string>();
			for (int lang = 0; lang < 3; lang++)
			{
				GameMain.saveData.LanguageSet = lang;
				texts.Add(DataTableManager.GetTableString(id));
			}
			Assert.True(texts.All(t => t.Length > 0), "string " + id);
			var marks = texts.Select(t => string.Join(",", placeholders.Matches(t).Select(m => m.Value).OrderBy(v => v))).Distinct();
			Assert.True(marks.Count() == 1, "placeholders of " + id);
		}
	}
}
