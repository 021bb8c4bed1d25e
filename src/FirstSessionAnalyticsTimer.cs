/*
 * Every 15 seconds for six minutes, adds a pending analytics event tagged with the elapsed time.
 * Events are grouped under 2_minutes, 4_minutes or 6_minutes. Whenever the group changes, the
 * previous group is reported. The last group stays pending until Analytics flushes it on pause or
 * quit.
 */
using UnityEngine;
using System.Collections.Generic;

public class FirstSessionAnalyticsTimer : MonoBehaviour
{
	private int tickNum = 0;
	private int seconds = 0;
	private int minutes = 0;
	private string lastMainId = null;
	
	private void Start()
	{
		this.InvokeRepeating(Tick, 15, 15);
	}
	
	private void Tick()
	{
		tickNum++;
		seconds += 15;
		minutes = seconds / 60;
		int leftOverSeconds = seconds % 60;
		
		// Get main id
		string mainId = (seconds < 135) ? "2_minutes" : (seconds < 255) ? "4_minutes": "6_minutes";
		// For example, at 135 s the group is 4_minutes and the tag is first_2_15.
		string secondaryId = "first_" + minutes + "_" + leftOverSeconds;
		Analytics.AddPendingEvent(mainId, new Dictionary<string, object>()
		{
			{secondaryId, 1}
		});
		
		if (lastMainId != mainId)
		{
			// On the first tick lastMainId is null, which matches no pending event, so nothing is
			// sent.
			Analytics.ReportPendingEvent(lastMainId);
		}
		
		lastMainId = mainId;
		
		// 24 ticks of 15 s make six minutes.
		if (tickNum == 24)
		{
			this.CancelInvoke(Tick);	
		}
	}
	
}
