/*
 * Declares read-only accessors for player engagement and spending metrics: session and purchase
 * counts, days since last play, probabilities and percentiles.
 */
using UnityEngine;
using AOT;

namespace Com.Google.Android.Gms.Games.Stats
{
	public interface PlayerStats
	{
		
		float getAverageSessionLength();
		
		
		float getChurnProbability();
		
		
		int getDaysSinceLastPlayed();
		
		
		int getNumberOfPurchases();
		
		
		int getNumberOfSessions();
		
		
		float getSessionPercentile();
		
		
		float getSpendPercentile();
		
		
		float getSpendProbability();
		
	}
}
