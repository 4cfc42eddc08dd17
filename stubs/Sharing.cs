// Stand-ins for the Android (ShareBunch) and iOS (ShareController) share plugins and the Android
// local notification plugin: plain, nothing leaves the machine. Each call writes one line.
using System;
using System.Collections.Generic;

public class ShareBunch
{
	static readonly ShareBunch instance = new ShareBunch();

	public static ShareBunch GetInstance() { return instance; }

	public void ShareText(string text) { Console.WriteLine("share: " + text); }
}

public class ShareController
{
	static readonly ShareController controller = new ShareController();

	public static ShareController SharedController() { return controller; }

	public void ShowView(string text) { Console.WriteLine("share: " + text); }
}

public static class AndroidLocalNotification
{
	/// <summary>What is scheduled, by id: delay in seconds, title and message.</summary>
	public static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

	public static void SendNotification(int id, long delay, string title, string message, bool sound, bool vibrate, bool lights)
	{
		scheduled[id] = delay + "s " + title + ": " + message;
		Console.WriteLine("notification: scheduled " + id + " in " + scheduled[id]);
	}

	public static void CancelNotification(int id)
	{
		scheduled.Remove(id);
		Console.WriteLine("notification: cancelled " + id);
	}
}
