/*
 * Keeps multiplayer data fresh with two endless coroutines on a persistent component: one reloads
 * all tier data every five minutes, and one refreshes ranking opponents every two minutes outside
 * multiplayer races. While multiplayer can't be used, both loops poll again every 30 seconds.
 */
using UnityEngine;
using System.Collections;

public class MultiplayerDataRefresher : MonoBehaviour
{
    public static MultiplayerDataRefresher instance;
    private static string logTag = "[MultiplayerDataRefresher] ";

    private int refreshIntervalMin = 5;
    private int refreshRankingIntervalMin = 2;

    public static void Init()
    {
        instance = CreationHelper.SpawnScriptInstance<MultiplayerDataRefresher>(PersistentAnchor.Get());
    }

    public void StartRefreshCheck()
    {
        if(!instance)
        {
            Init();
        }
        
        // Init only creates the shared instance when it is missing; the coroutine still runs on
        // this component, so calling this twice starts two loops.
        this.StartCoroutine(StartRefreshCor);
    }

    IEnumerator StartRefreshCor()
    {
        while(true)
        {
            if(MultiplayerController.CanUseMultiplayer())
            {
                // 5 minutes gives a 300-second wait; usability is checked before the wait, not
                // after it.
                float refreshTarget = refreshIntervalMin * 60;
                yield return new WaitForSeconds(refreshTarget);
                MultiplayerController.GetAllDataForTier(true, true);
            }
            else
            {
                yield return new WaitForSeconds(30);
            }
        }
    }

    public void RankingRefresh()
    {
        if(!instance)
        {
            Init();
        }
        
        this.StartCoroutine(RankingRefreshCor);
    }

    IEnumerator RankingRefreshCor()
    {
        while(true)
        {
            if(MultiplayerController.CanUseMultiplayer() && !MultiplayerController.IsInMultiplayerRace)
            {
                float refreshTarget = refreshRankingIntervalMin * 60;
                yield return new WaitForSeconds(refreshTarget);
                // Checked again after the wait, in case a race started during it.
                if(!MultiplayerController.IsInMultiplayerRace)
                    MultiplayerController.instance.SetRankingOpponents();
            }
            else
            {
                yield return new WaitForSeconds(30);
            }
        }
    }

}
