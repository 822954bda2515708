// Stand-in for the Google Play Games plug-in: the events client of PlayGamesPlatform. Each event's count is
// kept for the run and every increment is logged.
using System.Collections.Generic;
using UnityEngine;
using GooglePlayGames.BasicApi.Events;

namespace GooglePlayGames
{
	internal sealed class PlayGamesEventsClient : IEventsClient
	{
		private readonly Dictionary<string, ulong> m_dCounts = new Dictionary<string, ulong>();

		public void IncrementEvent(string eventId, uint stepsToIncrement)
		{
			if (string.IsNullOrEmpty(eventId))
			{
				Debug.LogError("Google Play Games: an event needs an id");
				return;
			}

			ulong lCount;
			m_dCounts.TryGetValue(eventId, out lCount);
			m_dCounts[eventId] = lCount + stepsToIncrement;
			Debug.Log("Google Play Games: event " + eventId + " +" + stepsToIncrement + " = " + m_dCounts[eventId]);
		}
	}
}
