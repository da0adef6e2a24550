/*
 * Extends the status-bearing result with access to the loaded player stats.
 */
using UnityEngine;
using AOT;

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface Stats_LoadPlayerStatsResult : Com.Google.Android.Gms.Common.Api.Result
	{
		
		Com.Google.Android.Gms.Games.Stats.PlayerStats getPlayerStats();
		
	}
}
