/*
 * Tests that drive the game's own code through scripted sessions and check saved records, player
 * gender, analytics events, one-shot sound limits, portal type sequences and card amounts. Each
 * session returns text output, and the assertions match logged events, sounds and screen state in
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, each group through the game's own code.
/// </summary>
public class RuleTests
{
	[Fact]
	public void RecordsKeepTheBestValueAndZeroCountsAsNone()
	{
		// A new prefs path for each test keeps earlier saved values from leaking into the asserted
		// defaults and records.
		PlayerPrefs.path = Game.NewPrefs();
		GlobalGameData data = new GameObject("data").AddComponent<GlobalGameData>();

		// Writing zero sets no record, so 120 becomes the best points. The lower 90 does not
		// replace it but is still kept as the last value.
		data.RecordPoints = 0;
		data.RecordPoints = 120;
		data.RecordPoints = 90;
		Assert.Equal(120, data.RecordPoints);
		Assert.Equal(90, data.LastPoints);
		data.RecordPoints = 150;
		Assert.Equal(150, data.RecordPoints);

		// Win time keeps the lowest value as the record: with 95, then 80, then 100, the record is
		// 80 and the last is 100.
		data.RecordWinSeconds = 95;
		data.RecordWinSeconds = 80;
		data.RecordWinSeconds = 100;
		Assert.Equal(80, data.RecordWinSeconds);
		Assert.Equal(100, data.LastWinSeconds);
	}

	[Fact]
	public void UserGenderTakesOnlyMOrF()
	{
		PlayerPrefs.path = Game.NewPrefs();
		GlobalGameData data = new GameObject("data").AddComponent<GlobalGameData>();
		Assert.False(data.UserIsMale);
		Assert.Equal("", data.UserGender);

		// "M" is stored lowercased, and "x" is rejected, so the value stays "m".
		data.UserGender = "M";
		data.UserGender = "x";
		Assert.Equal("m", data.UserGender);
		Assert.True(data.UserIsMale);
		data.UserIsMale = false;
		Assert.Equal("f", data.UserGender);
		// Launching the game on these prefs must pass the female gender to the analytics agent.
		Assert.Contains("Constants.FEMALE\nandroid com.flurry.android.FlurryAgent.setGender", Game.PlayWith(PlayerPrefs.path, "wait 1").Replace("\r", ""));
	}

	[Fact]
	public void UsageDataDropsGamesUnderTwentySecondsAndBucketsTimes()
	{
		// The times sit on and just past bucket edges. 60 reads "< 1 min" and 60.5 reads "< 2
		// min", so each upper bound is inclusive.
		float[] times = { 60f, 60.5f, 120f, 180f, 300f, 600f, 900f, 1200f, 1500f, 1800f, 1800.5f };
		string output = Game.Play(Game.TO_HOME, (Action)(() =>
		{
			GameUsageData usage = GlobalGameManager.usageData;
			usage.SetupGameMode(Names.GAME_MODES.FIVE_MATCHES);
			// Reports under 20 seconds are dropped, so only the later 20 and 30 second completions
			// are counted.
			usage.ReportGameComplete(1, 19.9f);
			usage.ReportMatchComplete(1, 19.9f);
			usage.ReportCrystalCapture(1, 19.9f);
			foreach (float time in times)
			{
				usage.ReportPortal(Names.AIR_PORTAL, time);
			}
			usage.ReportGameComplete(1, 20f);
			usage.ReportGameComplete(0, 30f);
		}));

		Assert.DoesNotContain("Match_complete", output);
		Assert.DoesNotContain("crystal_captured", output);
		Assert.Contains("logEvent(\"Game_complete\", {\"gameMode\"=\"FIVE_MATCHES\", \"playerIndex\"=\"1\", \"timeToComplete\"=\"< 1 min\"}", output);
		// The second completion reports NOT_SETTED, so the mode set above only applies to the
		// first counted completion.
		Assert.Contains("logEvent(\"Game_complete\", {\"gameMode\"=\"NOT_SETTED\", \"playerIndex\"=\"0\"", output);
		Assert.Equal(new[] { "< 1 min", "< 2 min", "< 2 min", "< 3 min", "< 5 min", "< 10 min", "< 15 min", "< 20 min", "< 25 min", "< 30 min", "> 30 min" },
			Regex.Matches(output, "Portal_open\", \\{\"type\"=\"AirPortal\", \"timeToComplete\"=\"([^\"]+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
		// The two counted games average 25 seconds, which reads "< 1 min", and each player index
		// wins once.
		Assert.Contains("\"Game_complete_amount\"=\"2\", \"Average_game_complete_time\"=\"< 1 min\", \"Player_one_victories\"=\"1\", \"Player_two_victories\"=\"1\"", output);
		// With no captures, the average capture time reads "> 30 min".
		Assert.Contains("\"Crystal_captures_amount\"=\"0\", \"Average_crystal_capture_time\"=\"> 30 min\", \"Portals_opened\"=\"11\"", output);

		// Without a completed game, no session summary is logged.
		string noVictory = Game.Play(Game.TO_HOME, (Action)(() => GlobalGameManager.usageData.ReportPortal(Names.AIR_PORTAL, 10)));
		Assert.DoesNotContain("Game_session_data", noVictory);
	}

	[Fact]
	public void OneShotSoundsOverlapAtMostOneMoreThanTheLimit()
	{
		Action tenClicks = () =>
		{
			for (int i = 0; i < 10; i++)
			{
				GlobalGameManager.Instance.soundFx.PlayOneShotAudio("Button");
			}
		};
		string output = Game.Play(Game.TO_HOME, tenClicks, "wait 1", tenClicks, "wait 1");

		// Seven sounds play in each burst, and the one-second wait between bursts lets the second
		// burst play again.
		Assert.Equal(14, Regex.Matches(output, "sound Button").Count);
	}

	[Fact]
	public void NoPortalTypeOpensMoreThanThreeTimesInARow()
	{
		List<object> commands = Game.ToPortal("singleMatchButton").ToList();
		for (int i = 0; i < 120; i++)
		{
			commands.AddRange(new object[] { "click portalButton", "wait 3.1" });
		}
		string output = Game.Play(commands.ToArray());
		string[] types = Regex.Matches(output, "\"type\"=\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();

		// Only 60 of the 120 clicks produce a portal event, and all three types appear among them.
		Assert.Equal(60, types.Length);
		Assert.Equal(3, types.Distinct().Count());
		// Starting at index 3 checks every window of four consecutive types.
		for (int i = 3; i < types.Length; i++)
		{
			Assert.False(types[i] == types[i - 1] && types[i] == types[i - 2] && types[i] == types[i - 3], "four in a row at " + i);
		}
	}

	[Fact]
	public void CardCountsStayWithinZeroAndNinetyNine()
	{
		Action addHundred = () =>
		{
			Card card = GameObject.Find("albumGrid/1").GetComponent<Card>();
			for (int i = 0; i < 100; i++)
			{
				card.AddSavedCard();
			}
		};
		string output = Game.Play(Game.TO_HOME, "click vitualAlbumButton", "wait 1.5", "click collectionButton", "wait 5", addHundred, "screen");

		// After 100 adds the amount stops at 99, which is logged twice, and the add button ends up
		// disabled.
		Assert.Equal(2, Regex.Matches(output, "\"index\"=\"0\", \"amount\"=\"99\"").Count);
		Assert.Contains("albumGrid/1/interfaceContainer/addButton: button, disabled", output);
		Assert.Contains("albumGrid/1/interfaceContainer/cardsAmountLabel: \"99\"", output);
	}
}
