using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using AlleTro;
using I2.Loc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One game from its start, on its own saved-data folder; the process-wide state of the game, the bridge and the
// localization is put back first, as a fresh start of the app would find it.
public class Play : IDisposable
{
	public readonly string folder = Path.Combine(Path.GetTempPath(), "horse-tests", Guid.NewGuid().ToString("N"));
	public GameScene scene;

	public Play(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, int width = 1024, int height = 768)
	{
		Start(platform, width, height);
	}

	public void Start(RuntimePlatform platform = RuntimePlatform.WindowsPlayer, int width = 1024, int height = 768)
	{
		foreach (FieldInfo field in typeof(Bridge).GetFields(BindingFlags.Public | BindingFlags.Static))
			field.SetValue(null, field.FieldType == typeof(bool) ? (object)false : null);
		foreach (Type type in new[] { typeof(Dialog), typeof(Message), typeof(Bridge) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
				if (field.GetValue(null) is IDictionary || field.GetValue(null) is IList)
					field.FieldType.GetMethod("Clear").Invoke(field.GetValue(null), null);
		typeof(AppEventHandler).GetField("listnersAddedBilling", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		LocalizationManager.CurrentLanguage = LocalizationManager.GetAllLanguages()[0];
		scene = new GameScene(folder, platform, width, height);
	}

	// Quits the app (its data is saved) and starts it again on the same data.
	public void Restart(RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		Application.Quit();
		Start(platform);
	}

	public void Click(string button)
	{
		Assert.True(scene.Click(button), button + " is not on an open screen");
	}

	public void Wait(float seconds)
	{
		Host.Run(seconds);
	}

	public string Label(string name)
	{
		return scene.Label(name).text;
	}

	public bool IsOpen(string panel)
	{
		return scene.IsOpen(panel);
	}

	// From the showroom into a race (the first race is the tutorial, which this waits out).
	public void Race()
	{
		if (scene.IsOpen("dailyRewardPanel")) Click("DoDailyReward");
		Click("MMNext");
		if (scene.IsOpen("shopPanel")) Click("MMPlay");
		Wait(GameController.instace.firstPlay ? 13 : 1);
	}

	// A game whose saved data the setup changed (after the day's reward), started again on it.
	public static Play With(Action setup, RuntimePlatform platform = RuntimePlatform.WindowsPlayer)
	{
		Play play = new Play(platform);
		play.Click("DoDailyReward");
		setup();
		play.Restart(platform);
		return play;
	}

	public static GameObject Find(string name)
	{
		foreach (GameObject go in Host.objects)
			if (go.name == name) return go;
		return null;
	}

	public static string Day(int fromToday)
	{
		return DateTime.Now.Date.AddDays(fromToday).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	public static string Printed(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { action(); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	// A store answer as the bridge gives it to the app's handler.
	public static void Answer(AppEventHandler app, string handler, bool success)
	{
		typeof(AppEventHandler).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, new object[] { success });
	}

	public void Dispose()
	{
		if (Directory.Exists(folder)) Directory.Delete(folder, true);
	}
}
