/*
 * Holds the leaderboard scores used to pick multiplayer opponents, together with the local
 * player's own entry, and persists both in PlayerPrefs as pipe-separated text. Init allocates the
 * collections and then restores saved leaderboards, pushing them back through AddCurrentPlayerData
 * and AddData and handing each list to the controller. Scores are merged into allPlayerData, a
 * pool deduplicated by player id or name, from which opponents are drawn. Each opponent shown is
 * recorded in usedPlayersData, and when few unused players remain a fresh download for the tier is
 * requested.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Prime31;

public class MultiplayerPlayerData
{
    static string logTag = "[AMP] ";
    private const char separator = '|';
    private const string prefixPl = "PL";
    /// <summary>
    /// Latest score list per leaderboard, replaced whole by AddData.
    /// </summary>
    public static Dictionary<LeaderboardID, List<GPGScore>> playerData;
    /// <summary>
    /// Every distinct player from all lists; a score is added only if no entry shares its id or
    /// name.
    /// </summary>
    public static List<GPGScore> allPlayerData;
    /// <summary>
    /// Players already faced, plus the local player; this is the default list for WasPlayerUsed.
    /// </summary>
    public static List<GPGScore> usedPlayersData;
    public static Dictionary<LeaderboardID, GPGScore> currentPlayerData;

    public static Opponent[,] rankingOpponents;

    public static void Init()
    {
        playerData = new Dictionary<LeaderboardID, List<GPGScore>>();
        currentPlayerData = new Dictionary<LeaderboardID, GPGScore>();
        allPlayerData = new List<GPGScore>();
        usedPlayersData = new List<GPGScore>();
        rankingOpponents = new Opponent[6, 24];

        // Must follow the allocations, since restoring saved data adds to these collections.
        CheckSavedData();
    }

    public static void AddData(LeaderboardID leaderboardId, List<GPGScore> scoreList)
    {
        if(playerData.ContainsKey(leaderboardId))
        {
            playerData.Remove(leaderboardId);
        }
        playerData.Add(leaderboardId, scoreList);

        // Merging into the pool rather than rebuilding it means players from a replaced list stay
        // available.
        foreach(var item in scoreList)
        {
            if(!WasPlayerUsed(item, allPlayerData))
                allPlayerData.Add(item);
        }

        SavePlayerData(leaderboardId, scoreList);
    }

    public static void AddCurrentPlayerData(LeaderboardID leaderboardId, GPGScore score)
    {
        // Entries without a name or formatted score are ignored, so nothing is stored or marked.
        if(string.IsNullOrEmpty(score.displayName) || string.IsNullOrEmpty(score.formattedScore))
            return;
        
        if(currentPlayerData.ContainsKey(leaderboardId))
        {
            currentPlayerData.Remove(leaderboardId);
        }
        currentPlayerData.Add(leaderboardId, score);

        SaveCurrentPlayerData(leaderboardId, score);

        // Marking the local player as used keeps them out of rerolled opponent picks.
        MarkOpponentAsUsed(score);
    }

    public static Opponent OpponentFromScorePosition(int positionIndex, LeaderboardID leaderboardId, bool forRanking = false)
    {
        Opponent opponent = new Opponent();
        GPGScore chosenScore;
        // A position past the end of this leaderboard's list is picked at random, as for a
        // leaderboard not loaded.
        if(playerData.ContainsKey(leaderboardId) && positionIndex < playerData[leaderboardId].Count)
        {
            List<GPGScore> gpgScores = playerData[leaderboardId];
            chosenScore = gpgScores[positionIndex];
        }
        else
        {
            if(allPlayerData == null || allPlayerData.Count == 0)
            {
                return null;
            }

            chosenScore = allPlayerData[UnityEngine.Random.Range(0, allPlayerData.Count)];

        }

        // Re-rolls randomly until an unused player appears, while allPlayerData has one; when
        // every player is used the chosen one stays. MarkOpponentAsUsed refetches when ten or
        // fewer remain.
        if(WasPlayerUsed(chosenScore) && !forRanking && allPlayerData.Exists(x => !WasPlayerUsed(x)))
        {
            do
            {
                chosenScore = allPlayerData[UnityEngine.Random.Range(0, allPlayerData.Count)];
            } while (WasPlayerUsed(chosenScore));
        }

        opponent.name = chosenScore.displayName;
        opponent.multiplayerAvatarUrl = chosenScore.avatarUrl;
        opponent.multiPlayerId = chosenScore.playerId;

        return opponent;
    }
    public static bool WasPlayerUsed(Opponent opponent, List<GPGScore> listToCheck = null)
    {
        // Only id and name matter to the check, so a partial GPGScore is enough.
        return WasPlayerUsed(new GPGScore(){playerId = opponent.multiPlayerId, displayName = opponent.name}, listToCheck);
    }
    /// <summary>
    /// Without a list, checks usedPlayersData. A match on playerId or on displayName counts, so two
    /// players sharing a name are treated as one; the final Contains also catches an equal
    /// instance.
    /// </summary>
    public static bool WasPlayerUsed(GPGScore score, List<GPGScore> listToCheck = null)
    {
        if(listToCheck == null)
            listToCheck = usedPlayersData;

        bool foundById = false;
        int idIndex = listToCheck.FindIndex(x => x.playerId == score.playerId);
        if(idIndex >= 0)
        {
            foundById = true;
        }

        bool foundByName = false;
        int nameIndex = listToCheck.FindIndex(x => x.displayName == score.displayName);
        if(nameIndex >= 0)
        {
            foundByName = true;
        }
        return foundById || foundByName || listToCheck.Contains(score);
    }

    public static Opponent OpponentCurrentPlayerFromScorePosition(LeaderboardID leaderboardId)
    {
        Opponent opponent = new Opponent();

        // In the editor only the local name is filled, with no avatar or id.
        if(!Application.isEditor)
        {
            if(currentPlayerData.ContainsKey(leaderboardId))
            {
                GPGScore score = currentPlayerData[leaderboardId];
                opponent.name = score.displayName;
                opponent.multiplayerAvatarUrl = score.avatarUrl;
                opponent.multiPlayerId = score.playerId;
            }
            else
            {
                // Fallback when no score was stored: the PlayerData name and the debug avatar,
                // both replaced by the platform's local player info when it is available, with
                // avatarUri preferred to avatarUrl.
                opponent.name = PlayerData.Name;
                opponent.multiplayerAvatarUrl = MultiplayerController.debugMpOpponentAvatarUrl;
                GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();
                if (playerInfo != null)
                {
                    opponent.name = playerInfo.name;
                    if (!string.IsNullOrEmpty(playerInfo.avatarUri))
                    {
                        opponent.multiplayerAvatarUrl = playerInfo.avatarUri;
                    }
                    else
                    {
                        opponent.multiplayerAvatarUrl = playerInfo.avatarUrl;
                    }
                    opponent.multiPlayerId = playerInfo.playerId;
                }
            }
        }
        else
        {
            opponent.name = PlayerData.Name;
        }

        return opponent;
    }

    static void SaveCurrentPlayerData(LeaderboardID leaderboardId, GPGScore score)
    {
        string avatarUrl = score.avatarUrl;

        if(string.IsNullOrEmpty(avatarUrl))
            avatarUrl = "[none]";

        // One record is four fields, each followed by the separator, e.g. name|[none]|3|id| ; an
        // empty avatar is written as the [none] marker, which CheckSavedData turns back into an
        // empty string.
        string toSave = score.displayName + separator + avatarUrl + separator 
                        + score.rank.ToString() + separator + score.playerId + separator;

        PlayerPrefs.SetString(prefixPl + leaderboardId.ToString(), toSave);
        PlayerPrefs.Save();
    }

    static void SavePlayerData(LeaderboardID leaderboardId, List<GPGScore> scoreList)
    {
        // Records are concatenated under the leaderboard's own name, so two scores give eight
        // fields plus a trailing separator and an empty list saves an empty string.
        string toSave = string.Empty;
        string avatarUrl = string.Empty;
        foreach(var item in scoreList)
        {
            avatarUrl = item.avatarUrl;
            if(string.IsNullOrEmpty(avatarUrl))
                avatarUrl = "[none]";

            toSave += item.displayName + separator + avatarUrl + separator 
            + item.rank.ToString() + separator + item.playerId + separator;
        }


        PlayerPrefs.SetString(leaderboardId.ToString(), toSave);
        PlayerPrefs.Save();
    }

    public static void CheckSavedData()
    {
        if(HasSavedData())
        {
            // Only leaderboards with a saved list are restored; a PL record on its own is not
            // enough.
            foreach(var item in (LeaderboardID[])System.Enum.GetValues(typeof(LeaderboardID)))
            {
                if(PlayerPrefs.HasKey(item.ToString()))
                {
                    // Set on the controller before each restore, so it names the leaderboard being
                    // processed.
                    MultiplayerController.currentLoadingLeaderboardId = item;

                    GPGScore playerPrefsScore = new GPGScore();
                    string[] savedFields;
                    
                    string savedData = PlayerPrefs.GetString(prefixPl + item.ToString());
                    // Without a PL record, a blank score is still assigned to the controller and
                    // passed on.
                    if(!string.IsNullOrEmpty(savedData))
                    {
                        savedFields = savedData.Split(separator);
                        playerPrefsScore.displayName = savedFields[0];
                        playerPrefsScore.avatarUrl = savedFields[1];
                        // A rank that fails to parse becomes 0.
                        double.TryParse(savedFields[2], out playerPrefsScore.rank);
                        playerPrefsScore.playerId = savedFields[3];

                        if (playerPrefsScore.avatarUrl.Equals("[none]"))
                            playerPrefsScore.avatarUrl = string.Empty;
                    }

                    MultiplayerController.playerScore = playerPrefsScore;
                    AddCurrentPlayerData(item, playerPrefsScore);
                    
                    List<GPGScore> newScoreList = new List<GPGScore>();
                    savedData = PlayerPrefs.GetString(item.ToString());
                    // Drops the trailing separator so the split yields exactly four fields per
                    // entry, e.g. 2 entries give 8 fields; an empty list gives no entry.
                    savedData = savedData.Substring(0, Math.Max(savedData.Length - 1, 0));
                    savedFields = savedData.Split(separator);
                    for(int i = 0; i + 3 < savedFields.Length; i += 4)
                    {
                        playerPrefsScore = new GPGScore();
                        playerPrefsScore.displayName = savedFields[i];
                        playerPrefsScore.avatarUrl = savedFields[i+1];
                        double.TryParse(savedFields[i+2], out playerPrefsScore.rank);
                        playerPrefsScore.playerId = savedFields[i+3];
                        if (playerPrefsScore.avatarUrl.Equals("[none]"))
                            playerPrefsScore.avatarUrl = string.Empty;
                        newScoreList.Add(playerPrefsScore);
                    }
                    // Sorted ascending by rank before AddData, which saves the list again in this
                    // order, and before the controller receives it.
                    newScoreList.Sort((p1, p2) => p1.rank.CompareTo(p2.rank));
                    AddData(item, newScoreList);

                    
                    MultiplayerController.instance.InitLoadedScores(newScoreList, true);
                }
            }
        }
    }

    public static bool HasSavedData(LeaderboardID leaderboardId)
    {
        bool hasSavedData = false;
        // empty_id means any leaderboard; the scan continues after a hit and the result is the
        // same.
        if(leaderboardId == LeaderboardID.empty_id)
        {
            foreach(var item in (LeaderboardID[])System.Enum.GetValues(typeof(LeaderboardID)))
            {
                if (PlayerPrefs.HasKey(item.ToString()))
                {
                    hasSavedData = true;
                }
            }
        }
        else
        {
            foreach(var item in (LeaderboardID[])System.Enum.GetValues(typeof(LeaderboardID)))
            {
                // Compares names, so only the key of that exact leaderboard matches.
                if (PlayerPrefs.HasKey(item.ToString()) && item.ToString().Equals(leaderboardId.ToString()))
                {
                    hasSavedData = true;
                    break;
                }
            }
        }

        return hasSavedData;
    }

    public static bool HasSavedData()
    {
        return HasSavedData(LeaderboardID.empty_id);
    }

    public static void MarkOpponentAsUsed(Opponent opponent)
    {
        MarkOpponentAsUsed(new GPGScore(){displayName = opponent.name, playerId = opponent.multiPlayerId});
    } 

    static void MarkOpponentAsUsed(GPGScore score)
    {
        // Nameless entries are never recorded.
        if(string.IsNullOrEmpty(score.displayName))
            return;
        if(!WasPlayerUsed(score))
        {
            usedPlayersData.Add(score);
        }

        // Requests a new tier download once usedPlayersData is within ten of the pool size: with
        // 25 in the pool the 15th used entry triggers it, and with a pool of 10 or fewer every
        // mark does.
        if(usedPlayersData.Count >= allPlayerData.Count - 10 && allPlayerData.Count > 0)
        {
            MultiplayerController.GetAllDataForTier(true, false);
        }
    }
}
