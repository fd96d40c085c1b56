// Stand-in for the AlleTro native plugin between the game and the phone: local notifications, icon badge,
// immersive mode, a native dialog, the Heyzap and AdMob ad networks and the game services' sign-in,
// leaderboard and achievements. Nothing of it runs here; it keeps what it is asked and logs it.
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

namespace AlleTro
{
	public class Reminder
	{
		public int seconds;
		public string text;
		public bool sound;
		public int badge;
	}

	public static class Bridge
	{
		// Raised by the native side: this stand-in, or a test playing it.
		public static Action OnPlayerDisconnected;
		public static Action<bool> OnGameCenterAuth;
		public static Action<bool, int> OnScoreLoaded;
		public static Action<string, string> InterstitialAdDisplayListenerDelegate;
		public static Action<string, string> IncentivizedAdDisplayListenerDelegate;

		public static bool IsPlayerConnected;
		public static int Badge;
		public static readonly List<string> Listened = new List<string>();
		public static readonly List<Reminder> Notifications = new List<Reminder>();
		public static readonly Dictionary<string, int> Scores = new Dictionary<string, int>();
		public static readonly List<string> Achievements = new List<string>();

		public static void EnableImmersiveMode()
		{
			Debug.Log("Native: immersive mode");
		}

		public static void addEventListener(string eventName)
		{
			Listened.Add(eventName);
		}

		public static void setDisplayListenerHeyzapAds(string listener)
		{
			Listened.Add(listener);
		}

		public static void RequestNotificationPermissions()
		{
			Debug.Log("Native: notification permission asked");
		}

		public static void ScheduleNotification(int seconds, string text, bool sound, int badge)
		{
			Debug.Log("Native: reminder in " + seconds + " s: " + text);
			Notifications.Add(new Reminder { seconds = seconds, text = text, sound = sound, badge = badge });
		}

		public static void CancelAllLocalNotifications()
		{
			Debug.Log("Native: " + Notifications.Count + " reminders cancelled");
			Notifications.Clear();
		}

		public static void ApplicationIconBadgeNumber(int badge)
		{
			Badge = badge;
		}

		public static void startHeyzapAds(string publisherId, string flags)
		{
			Debug.Log("Heyzap: started for " + publisherId);
		}

		public static void showHZInterstitialAd(string tag)
		{
			Debug.Log("Heyzap: interstitial " + tag + " shown");
			if (Listened.Contains("InterstitialAdDisplayListener") && InterstitialAdDisplayListenerDelegate != null)
			{
				InterstitialAdDisplayListenerDelegate("show", tag);
				InterstitialAdDisplayListenerDelegate("hide", tag);
			}
		}

		public static void initGameCenterManager()
		{
			Debug.Log("Game services: player signed in");
			IsPlayerConnected = true;
			if (Listened.Contains("GAME_CENTER_PLAYER_AUTHENTICATED") && OnGameCenterAuth != null)
			{
				OnGameCenterAuth(true);
			}
		}

		public static void showLeaderboard(string leaderboardId)
		{
			Debug.Log("Game services: leaderboard " + leaderboardId + " shown");
		}

		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			int score;
			Scores.TryGetValue(leaderboardId, out score);
			Debug.Log("Game services: score loaded " + score);
			if (Listened.Contains("GAME_CENTER_LEADERBOARD_SCORE_LOADED") && OnScoreLoaded != null)
			{
				OnScoreLoaded(true, score);
			}
		}

		public static void reportScore(int score, string leaderboardId)
		{
			Debug.Log("Game services: score reported " + score);
			int best;
			if (!Scores.TryGetValue(leaderboardId, out best) || score > best)
			{
				Scores[leaderboardId] = score;
			}
		}

		public static void UnlockAchievement(string achievementId)
		{
			Debug.Log("Game services: achievement " + achievementId);
			if (!Achievements.Contains(achievementId))
			{
				Achievements.Add(achievementId);
			}
		}
	}

	public class AdMobAds
	{
		public static bool NoFill;

		public EventHandler<EventArgs> OnAdLoaded;
		public EventHandler<EventArgs> OnAdOpening;
		public EventHandler<EventArgs> OnAdClosed;
		public EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public bool destroyed;

		public static AdMobAds Create(string adUnit)
		{
			Debug.Log("AdMob: interstitial made for " + adUnit);
			return new AdMobAds();
		}

		public void requestAdmobAd()
		{
			if (NoFill)
			{
				Debug.Log("AdMob: no fill");
				OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
			}
			else
			{
				Debug.Log("AdMob: loaded");
				OnAdLoaded(this, EventArgs.Empty);
			}
		}

		public void showAdmobAd()
		{
			Debug.Log("AdMob: shown");
			OnAdOpening(this, EventArgs.Empty);
			Debug.Log("AdMob: closed");
			OnAdClosed(this, EventArgs.Empty);
		}

		public void destroyAdMobAd()
		{
			destroyed = true;
		}
	}

	public class Dialog
	{
		public static Dialog current;

		public Action<bool> OnComplete;
		private string yes;
		private string no;

		public static Dialog Create(string title, string message, string yes, string no)
		{
			Debug.Log("Dialog " + title + ": " + message + " [" + yes + "] [" + no + "]");
			current = new Dialog { yes = yes, no = no };
			return current;
		}

		public void Answer(string button)
		{
			if (button == yes || button == no)
			{
				Debug.Log("Dialog answered: " + button);
				current = null;
				OnComplete(button == yes);
			}
		}
	}
}
