/*
 * Static record of race results for the current launch. Init loads the stored session counter,
 * increments it and saves it back. RaceCompleted updates the win, loss and streak counters and
 * writes each outcome into a ten-slot history. Only sessionNumber is kept in PlayerPrefs; every
 * other field starts fresh at each launch. GetWonRaceCountIn and IsLastRaceWon read the history
 * back starting from the most recent slot.
 */
using UnityEngine;
using System;

public class GameSessionInfo
{
	/// <summary>
	/// Each slot holds null until a race is recorded there. lastRaceIndex points at the next slot
	/// to write and returns to 0 after slot 9, so older results are overwritten.
	/// </summary>
	public static Nullable<bool>[] lastRaceStates = new Nullable<bool>[ 10 ];

	public static int sessionNumber;
	const string PrefsKey = "SessionCount";

	public static bool askedAboutLowFuel = false;

	public static RaceData lastRaceData;
	
	public static int timesLostLastRace;

	public static bool isViewingPromotion;

	public static int winCount = 0;
	public static int gameBalance = 0;
	public static int winsInARow = 0;

	public static int totalWinCount = 0;
	public static int totalLoseCount = 0;
	public static int totalGameCount = 0;

	private static int lastRaceIndex = 0;

	public static int resultsOfferShownTimes;
	public static int resultsOfferClicks;
	public static bool resultsOfferIAPClicked;

	public static bool manuallyEnteredIntoStarter;

	public static int iapsBought;
	
	public static void Init() {
		Load();
		
		// On the first launch the stored value reads as the default 0, so sessionNumber becomes 1
		// and IsFirst returns true.
		sessionNumber++;
		
		Save();
	}
	
	public static void RaceCompleted( RaceData raceData, bool playerWon ) {
		totalGameCount++;
		if( playerWon ) {
			RaceWon( raceData );
		} else {
			RaceLost( raceData );
		}
	}
	
	static void RaceWon( RaceData raceData ) {
		winCount++;
		winsInARow++;
		gameBalance++;

		totalWinCount++;

		ResetLostRaces();

		lastRaceStates[ lastRaceIndex ] = true;

		lastRaceIndex++;
		if( lastRaceIndex >= lastRaceStates.Length )
			lastRaceIndex = 0;
	}
	
	static void RaceLost( RaceData raceData ) {
		totalLoseCount++;

		winsInARow = 0;
		gameBalance--;
		// gameBalance is wins minus losses, floored at zero: after a win, a loss and a loss it is
		// 0, not -1.
		if( gameBalance < 0 ) gameBalance = 0;
		// Losing the same RaceData again increments timesLostLastRace, while a different race
		// restarts it at 1; any win resets it through ResetLostRaces.
		if(lastRaceData==null || lastRaceData!=raceData) {
			lastRaceData = raceData;
			timesLostLastRace = 1;
		} else {
			timesLostLastRace++;
		}

		lastRaceStates[ lastRaceIndex ] = false;

		lastRaceIndex++;
		if( lastRaceIndex >= lastRaceStates.Length )
			lastRaceIndex = 0;
	}

	/// <summary>
	/// Looks back itemCount slots from the most recent one and returns null if any visited slot is
	/// unset; slots holding true, false and true give 2.
	/// </summary>
	public static Nullable<int> GetWonRaceCountIn( int itemCount ) {
		int totalItemCount = 0;
		int wonRaceCount = 0;

		for( int i = 0; i < itemCount; ++i ) {
			int rIndex = Helper.ClampRepeat( lastRaceIndex-i-1, 0, lastRaceStates.Length-1 );
			if( lastRaceStates[ rIndex ].HasValue ) {
				totalItemCount++;

				if( lastRaceStates[ rIndex ].Value )
					wonRaceCount++;
			}
		}

		return (totalItemCount >= itemCount ? wonRaceCount : (Nullable<int>)null);
	}

	public static bool IsFirst() {
		return ( sessionNumber == 1 );
	}

	public static bool IsLastRaceWon() {
		int rIndex = Helper.ClampRepeat( lastRaceIndex-1, 0, lastRaceStates.Length-1 );

		return (lastRaceStates[ rIndex ].HasValue ? lastRaceStates[ rIndex ].Value : false);
	}

	public static void ResetLostRaces() {
		lastRaceData = null;
		timesLostLastRace = 0;
	}

	private static void Load() {
		sessionNumber = PlayerPrefs.GetInt( PrefsKey );
	}

	private static void Save() {
		PlayerPrefs.SetInt( PrefsKey, sessionNumber );
	}
}
