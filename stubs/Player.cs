// Stand-in for the Unity player: starts the first scene's one object and runs the engine's frames,
// one second of them for each line typed ("escape", "pause", "resume", or a button of the dialog on screen).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Player
{
	public static void Main()
	{
		Launch();
		string line;
		while (Application.isPlaying && (line = Console.ReadLine()) != null)
		{
			Play(line);
		}
		if (Application.isPlaying)
		{
			Application.Quit();
		}
	}

	public static GameObject Launch()
	{
		GameObject.all.Clear();
		MonoBehaviour.invokes.Clear();
		PlayerPrefs.Load();
		Application.targetFrameRate = 30;
		Application.isPlaying = true;
		Time.time = 0;
		Time.timeScale = 1;
		AudioListener.pause = false;
		AudioListener.volume = 1;
		GameObject app = new GameObject("AppEventHandler");
		app.AddComponent<AppEventHandler>();
		app.SendMessage("Start");
		return app;
	}

	public static void Play(string line)
	{
		if (line == "pause" || line == "resume")
		{
			GameObject.Broadcast("OnApplicationPause", line == "pause");
		}
		else if (AlleTro.Dialog.current != null)
		{
			AlleTro.Dialog.current.Answer(line);
		}
		Input.keyUp = line == "escape" ? KeyCode.Escape : KeyCode.None;
		for (int frame = 0; frame < Application.targetFrameRate && Application.isPlaying; frame++)
		{
			Time.time += Time.timeScale / Application.targetFrameRate;
			foreach (KeyValuePair<float, Action> invoke in MonoBehaviour.invokes.ToArray())
			{
				if (invoke.Key <= Time.time + 0.001f)
				{
					MonoBehaviour.invokes.Remove(invoke);
					invoke.Value();
				}
			}
			GameObject.Broadcast("Update", null);
			Input.keyUp = KeyCode.None;
		}
	}
}
