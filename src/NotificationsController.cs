/*
 * Schedules six Android local notifications when the object starts. It first cancels any whose id
 * is marked as scheduled in PlayerPrefs. It then sends ids 1 to 6 again, with delays from 60 up to
 * 30 times the day constant, and marks each one as scheduled. These PlayerPrefs flags let the next
 * start cancel what this one set.
 */
using UnityEngine;

public class NotificationsController : MonoBehaviour 
{
	/// <summary>
	/// Seconds in a day, so not3Time is 5 * 86400 = 432000.
	/// </summary>
	private const int day = 86400;
	private const string PREFS_NOTIFICATION = "NOTIFICATIONS_PREFS";

	private int not1Time = 60;
	private int not2Time = 180;
	private int not3Time = day*5;
	private int not4Time = day*7;
	private int not5Time = day*15;
	private int not6Time = day*30;

	private string msg1 = "Let's see how you play today!";
	private string msg2 = "Have time for a quick game?";
	private string msg3 = "Break hearts now!";
	private string msg4 = "Players are waiting for you to play!";
	private string msg5 = "We miss you :) Come play!";
	private string msg6 = "You love hearts ? Play now!";

	private string gameName = "Hearts";


	private void  Awake ()
	{

	}

	void Start()
	{
		ScheduleNotifications();
	}

	private void ScheduleNotifications()
	{
		RemoveLocalNotifications();

		AddNotification(not1Time,msg1,1);
		AddNotification(not2Time,msg2,2);
		AddNotification(not3Time,msg3,3);
		AddNotification(not4Time,msg4,4);
		AddNotification(not5Time,msg5,5);
		AddNotification(not6Time,msg6,6);

	}

	private void RemoveLocalNotifications()
	{
		for (int i = 1; i <= 6; i++) 
		{
			if(IsNotificationScheduled(i))
			{
				AndroidLocalNotification.CancelNotification(i);
				NotificationScheduled(i,false);
			}
		}
	}

	private void NotificationScheduled(int id, bool val)
	{
		// The key is the prefix with the id appended, for example NOTIFICATIONS_PREFS3 for id 3,
		// and the value is stored as 1 or 0.
		PlayerPrefs.SetInt(PREFS_NOTIFICATION+id,val?1:0);
	}

	private bool IsNotificationScheduled(int id)
	{
		return (PlayerPrefs.GetInt(PREFS_NOTIFICATION+id,0) == 1)?true:false;
	}

	private void AddNotification(int time, string message, int id)
	{
		AndroidLocalNotification.SendNotification(id, time,gameName, message, true, true, true);
		NotificationScheduled(id,true);
	}
}
