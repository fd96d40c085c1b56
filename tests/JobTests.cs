using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AlleTro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each job of the script, then the branches that they rest on.
public class JobTests
{
	private readonly StringWriter log = new StringWriter();
	private readonly SingletonPlayerPref prefs = SingletonPlayerPref.Instance;

	// A fresh install: an empty working folder, no preferences, the native side emptied, an Android phone.
	public JobTests()
	{
		// A new temporary folder for each test means there is no PlayerPrefs file, so Launch's
		// Load starts empty unless the test called Save first. Values set without Save are lost at
		// Launch.
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		Console.SetOut(log);
		PlayerPrefs.DeleteAll();
		// VideoRewardShown is a plain field and not a preference, so PlayerPrefs.DeleteAll does
		// not reset it.
		prefs.VideoRewardShown = false;
		Application.platform = RuntimePlatform.Android;
		Bridge.OnPlayerDisconnected = null;
		Bridge.OnGameCenterAuth = null;
		Bridge.OnScoreLoaded = null;
		Bridge.InterstitialAdDisplayListenerDelegate = null;
		Bridge.IncentivizedAdDisplayListenerDelegate = null;
		Bridge.IsPlayerConnected = false;
		Bridge.Listened.Clear();
		Bridge.Notifications.Clear();
		Bridge.Scores.Clear();
		Bridge.Achievements.Clear();
		AdMobAds.NoFill = false;
		Dialog.current = null;
	}

	/// <summary>
	/// Reads the private admobAds field of the object's first AppEventHandler component by
	/// reflection, so tests can raise that ad's events themselves.
	/// </summary>
	private static AdMobAds AdOf(GameObject app)
	{
		FieldInfo field = typeof(AppEventHandler).GetField("admobAds", BindingFlags.Instance | BindingFlags.NonPublic);
		return (AdMobAds)field.GetValue(app.GetComponentsInChildren<AppEventHandler>()[0]);
	}

	/// <summary>
	/// An ad counts as ended only when it was destroyed and all four of its handlers were cleared.
	/// </summary>
	private static void AssertAdEnded(AdMobAds ad)
	{
		Assert.True(ad.destroyed && ad.OnAdLoaded == null && ad.OnAdOpening == null && ad.OnAdClosed == null && ad.OnAdFailedToLoad == null);
	}

	[Fact]
	public void Launch()
	{
		// Preset so the asserts below can show that the launch reset the badge to 0 and cancelled
		// the reminder.
		Bridge.Badge = 5;
		Bridge.Notifications.Add(new Reminder());
		Player.Launch();
		// Player.Launch sets 30 before Start, so 60 here shows the rate was changed during
		// startup.
		Assert.Equal(60, Application.targetFrameRate);
		// Order matters, since Assert.Equal compares the sequences element by element.
		Assert.Equal(new[] { "PLAYER_DISCONNECTED", "GAME_CENTER_PLAYER_AUTHENTICATED", "GAME_CENTER_LEADERBOARD_SCORE_LOADED", "InterstitialAdDisplayListener", "IncentivizedAdDisplayListener" }, Bridge.Listened);
		// On a fresh install the launch is expected to unlock every player and to set
		// UnlockAllPurchased to 1.
		for (int i = 0; i < AppEventHandler.PlayersProductId.Length; ++i)
		{
			Assert.Equal(1, PlayerPrefs.GetInt("PlayerUnlocked" + i));
		}
		Assert.Equal(1, prefs.UnlockAllPurchased);
		Assert.Equal(1, prefs.PlayerConnectionAttemps);
		// The two messages are expected on consecutive log lines, with immersive mode first.
		Assert.Contains("immersive mode\nNative: notification permission asked", log.ToString());
		Assert.Empty(Bridge.Notifications);
		Assert.Equal(0, Bridge.Badge);
		Assert.Contains("Heyzap: started", log.ToString());
		Assert.Contains("AdMob: loaded", log.ToString());
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void ConnectionAttemptsStopAtThreeUnlessConnected()
	{
		// Saved because Launch reloads from the file. With 3 attempts and no connection the count
		// must stay at 3, and once PlayerConnected is 1 the next launch raises it to 4.
		prefs.PlayerConnectionAttemps = 3;
		prefs.Save();
		Player.Launch();
		Assert.Equal(3, prefs.PlayerConnectionAttemps);
		prefs.PlayerConnected = 1;
		prefs.Save();
		Player.Launch();
		Assert.Equal(4, prefs.PlayerConnectionAttemps);
	}

	[Fact]
	public void LaunchInterstitialShownTwoSecondsInThenSignIn()
	{
		// The launch interstitial is expected to load at once and show two seconds in: after the
		// first Play (one second) it is not yet destroyed, and after the second it has closed and
		// sign-in has happened.
		AdMobAds ad = AdOf(Player.Launch());
		Assert.True(prefs.VideoRewardShown);
		// Raised by hand to check that audio pauses while the ad is open.
		ad.OnAdOpening(ad, EventArgs.Empty);
		Assert.True(AudioListener.pause);
		Player.Play("");
		Assert.False(ad.destroyed);
		Player.Play("");
		Assert.Contains("AdMob: closed", log.ToString());
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());
		Assert.False(AudioListener.pause);
		Assert.False(prefs.VideoRewardShown);
		AssertAdEnded(ad);
	}

	[Fact]
	public void LaunchInterstitialFailingFallsBackToHeyzap()
	{
		AdMobAds.NoFill = true;
		AdMobAds ad = AdOf(Player.Launch());
		AssertAdEnded(ad);
		Player.Play("");
		Assert.DoesNotContain("Heyzap: interstitial", log.ToString());
		Player.Play("");
		Assert.Contains("Heyzap: interstitial main-menu shown", log.ToString());
	}

	[Fact]
	public void HeyzapInterstitialStates()
	{
		Player.Launch();
		// show must pause audio, freeze time and set VideoRewardShown, hide must undo all three
		// and lead to sign-in, and the audio events toggle only the pause.
		Bridge.InterstitialAdDisplayListenerDelegate("show", "main-menu");
		Assert.True(AudioListener.pause && Time.timeScale == 0 && prefs.VideoRewardShown);
		Bridge.InterstitialAdDisplayListenerDelegate("hide", "main-menu");
		Assert.False(AudioListener.pause || Time.timeScale != 1 || prefs.VideoRewardShown);
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());
		Bridge.InterstitialAdDisplayListenerDelegate("audio_starting", "main-menu");
		Assert.True(AudioListener.pause);
		Bridge.InterstitialAdDisplayListenerDelegate("audio_finished", "main-menu");
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void RewardedVideoStates()
	{
		Player.Launch();
		List<bool> shown = new List<bool>();
		// defaultCenter is never reset, so this listener stays registered after the test and still
		// receives later OnVideoShown posts.
		NotificationCenter.defaultCenter.addListener(note => shown.Add(((BoolNotification)note).varBool), NotificationType.OnVideoShown);
		Bridge.IncentivizedAdDisplayListenerDelegate("show", "video");
		Assert.True(AudioListener.pause && Time.timeScale == 0 && prefs.VideoRewardShown);
		Bridge.IncentivizedAdDisplayListenerDelegate("hide", "video");
		Assert.False(AudioListener.pause || Time.timeScale != 1 || prefs.VideoRewardShown);
		Bridge.IncentivizedAdDisplayListenerDelegate("show", "video");
		// Only the result events post OnVideoShown: complete posts true and failed posts false,
		// while show and hide post nothing, so the list ends as exactly {true, false}.
		Bridge.IncentivizedAdDisplayListenerDelegate("incentivized_result_complete", "video");
		Assert.Equal(1f, Time.timeScale);
		Bridge.IncentivizedAdDisplayListenerDelegate("failed", "video");
		Assert.Equal(new[] { true, false }, shown);
	}

	[Fact]
	public void SignInAtLaunchShowsAskedLeaderboardAndUnlocksReachedAchievements()
	{
		// Saved so Launch loads 1500, while ShouldShowLeaderboard is a plain field and needs no
		// save. With the player already connected, the launch sign-in is expected to show the
		// leaderboard once, load the board's score of 0 and unlock all three achievements.
		prefs.HighScore = 1500;
		prefs.Save();
		prefs.ShouldShowLeaderboard = true;
		Bridge.IsPlayerConnected = true;
		Player.Launch();
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());
		Assert.Contains("leaderboard " + AppEventHandler.LeaderboardId + " shown", log.ToString());
		Assert.False(prefs.ShouldShowLeaderboard);
		Assert.Contains("score loaded 0", log.ToString());
		Assert.Equal(new[] { "achievement_slow", "achievement_regular", "achievement_fast" }, Bridge.Achievements);
	}

	[Fact]
	public void HigherScoreOnTheBoardBecomesTheHighScore()
	{
		Player.Launch();
		int loaded = 0;
		NotificationCenter.defaultCenter.addListener(note => loaded++, NotificationType.OnScoreLoaded);
		prefs.HighScore = 100;
		// Raised directly: a board score of 700, above the stored 100, must replace the high score
		// and post OnScoreLoaded once.
		Bridge.OnScoreLoaded(true, 700);
		Assert.Equal(700, prefs.HighScore);
		Assert.Equal(1, loaded);
	}

	[Fact]
	public void LowerScoreOnTheBoardIsReportedNotTaken()
	{
		Player.Launch();
		prefs.HighScore = 900;
		Bridge.Scores[AppEventHandler.LeaderboardId] = 300;
		Bridge.OnScoreLoaded(true, 300);
		Assert.Equal(900, prefs.HighScore);
		Assert.Equal(900, Bridge.Scores[AppEventHandler.LeaderboardId]);
	}

	[Fact]
	public void PlayerDisconnected()
	{
		Player.Launch();
		Bridge.initGameCenterManager();
		Bridge.OnPlayerDisconnected();
		Assert.Equal(0, prefs.PlayerConnected);
		Assert.False(AppEventHandler.IsPlayerGameCenterAuthenticated());
		Bridge.initGameCenterManager();
		// A failed sign-in after a successful one must leave the player signed out.
		Bridge.OnGameCenterAuth(false);
		Assert.False(AppEventHandler.IsPlayerGameCenterAuthenticated());
	}

	[Fact]
	public void BackgroundSchedulesRemindersAndSaves()
	{
		Player.Launch();
		// Set without Save, so the pause itself must write it for the next Launch to read 42 back.
		prefs.HighScore = 42;
		Player.Play("pause");
		Assert.Equal(7, Bridge.Notifications.Count);
		// Seven reminders are expected on pause, and the last is due in 5184000 s, which is 60
		// days.
		Assert.Equal(5184000, Bridge.Notifications[6].seconds);
		Assert.Equal("OMG?! Someone just beat your high score!", Bridge.Notifications[6].text);
		Player.Launch();
		Assert.Equal(42, prefs.HighScore);
		prefs.HighScore = 43;
		// Becoming active must leave the reminders in place, while the resume below clears them
		// and the badge.
		GameObject.Find("AppEventHandler").SendMessage("OnApplicationDidBecomeActive");
		Assert.Equal(7, Bridge.Notifications.Count);
		Bridge.Badge = 3;
		Player.Play("resume");
		Assert.Empty(Bridge.Notifications);
		Assert.Equal(0, Bridge.Badge);
		Player.Launch();
		Assert.Equal(43, prefs.HighScore);
		prefs.HighScore = 44;
		// Quitting must save too, since the next Launch reads 44 back.
		Application.Quit();
		Player.Launch();
		Assert.Equal(44, prefs.HighScore);
	}

	[Fact]
	public void BackKeyAsksBeforeQuitting()
	{
		Player.Launch();
		// Each Play answers the open dialog if there is one and then runs a second of frames.
		// Escape opens the quit dialog, No keeps the game running, and Yes quits and schedules the
		// seven reminders.
		Player.Play("escape");
		Assert.Contains("Dialog Quit", log.ToString());
		Player.Play("No");
		Assert.True(Application.isPlaying);
		Player.Play("escape");
		Player.Play("Yes");
		Assert.False(Application.isPlaying);
		Assert.Equal(7, Bridge.Notifications.Count);
	}

	[Fact]
	public void PickPlayerHidesStoreButtons()
	{
		Player.Launch();
		string[] buttons = { "Restore", "NoAds", "UnlockAll" };
		foreach (string button in buttons)
		{
			// Created before the level load, because loading PickPlayer must deactivate each
			// button and GameObject.Find skips inactive objects.
			new GameObject(button);
		}
		Application.LoadLevel("PickPlayer");
		foreach (string button in buttons)
		{
			Assert.Null(GameObject.Find(button));
		}
	}

	[Fact]
	public void DisableAllButtons()
	{
		GameObject panel = new GameObject("Panel");
		BoxCollider first = panel.AddComponent<BoxCollider>();
		BoxCollider second = panel.AddComponent<BoxCollider>();
		AppEventHandler.DisableAllButtons(panel);
		Assert.False(first.enabled || second.enabled);
		// A null panel is expected to return without throwing.
		AppEventHandler.DisableAllButtons(null);
	}

	[Fact]
	public void BadgeCountIsStoredAndPosted()
	{
		GameObject app = Player.Launch();
		int badges = 0;
		int others = 0;
		NotificationCenter.defaultCenter.addListener(note => badges++, NotificationType.OnBadgeUpdate);
		NotificationCenter.defaultCenter.addListener(note => others++, NotificationType.OnVideoShown);
		// SendMessage passes 4 as the single argument, and only OnBadgeUpdate listeners should
		// fire.
		app.SendMessage("badgeCountRequestSucceededEvent", 4);
		Assert.Equal(4, prefs.Badge);
		Assert.Equal(1, badges);
		Assert.Equal(0, others);
	}

	[Fact]
	public void SoundOffLeavesAudioAlone()
	{
		// A saved SoundOption of 0 must give volume 0 at launch and keep an interstitial from
		// pausing audio.
		prefs.SoundOption = 0;
		prefs.Save();
		Player.Launch();
		Assert.Equal(0f, AudioListener.volume);
		Bridge.InterstitialAdDisplayListenerDelegate("show", "main-menu");
		Assert.False(AudioListener.pause);
	}

	[Fact]
	public void NoAdsBoughtShowsNoAdAndSignsInAtStart()
	{
		prefs.NoAdsPurchased = 1;
		prefs.Save();
		Player.Launch();
		Assert.True(AppEventHandler.IsPlayerGameCenterAuthenticated());
		// Two seconds is long enough for the launch interstitial to show, yet with NoAdsPurchased
		// no AdMob ad may appear.
		Player.Play("");
		Player.Play("");
		Assert.DoesNotContain("AdMob: shown", log.ToString());
	}

	[Fact]
	public void OtherPlatformAsksForNoAd()
	{
		// On LinuxPlayer no ad network may be touched at all, not even to create an AdMob ad.
		Application.platform = RuntimePlatform.LinuxPlayer;
		Player.Launch();
		Player.Play("");
		Player.Play("");
		Assert.DoesNotContain("AdMob", log.ToString());
	}
}
