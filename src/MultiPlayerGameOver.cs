/*
 * Fills a multiplayer game-over panel each time it is enabled. OnEnable shows the Facebook
 * logged-in or logged-out group, hides four result slots, then ShowResults walks the player list
 * of the active connection mode (Google Play or nearby) and lets SetDataGameOverPanel place each
 * player in the slot for their rank. Rank, finish time and the player lists come from
 * GameManagerScript, and the local player's row gets a distinct colour.
 */
using UnityEngine;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.Nearby;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class MultiPlayerGameOver : MonoBehaviour
{
    public GameObject fbLoggedIn;
    public GameObject fbNotLoggedIn;

    public Color32[] labelColors;
    public UILabel[] UserNameLabels;
    public UILabel[] UserScoreLabels;

    /// <summary>
    /// Set only in Start, so pInstance is null until this component has started.
    /// </summary>
    static MultiPlayerGameOver instance = null;
    public	static MultiPlayerGameOver pInstance {
		get {
			return instance;
		}
	}



    // Use this for initialization
    void Start()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnEnable()
    {
        if (FB.IsLoggedIn)
        {
            fbNotLoggedIn.SetActive(false);
            fbLoggedIn.SetActive(true);
        }
        else
        {
            fbNotLoggedIn.SetActive(true);
            fbLoggedIn.SetActive(false);
        }

        ResetResults();
        this.ShowResults();
    }

    public void ShowResults()
    {
        if (RetainedUserPicksScript.Instance.googlePlayMultiplayer)
        {
            List<Participant> allPlayers = GameManagerScript.pInstance.allPlayersGooglePlay;
            foreach (Participant p in allPlayers)
            {
                bool itsMe = p.ParticipantId.Equals(MultiplayerController.Instance.GetMyParticipantId());
                SetDataGameOverPanel(p.ParticipantId, p.DisplayName, itsMe);
            }
        }
        else
        {
            List<EndpointDetails> allPlayers = GameManagerScript.pInstance.allPlayersNearByPlayer;
            foreach (EndpointDetails p in allPlayers)
            {
                bool itsMe = p.EndpointId.Equals(NearByPlayerController.Instance.GetMyEndPointId());
                SetDataGameOverPanel(p.EndpointId, p.Name, itsMe);
            }
        }

    }

    private void SetDataGameOverPanel(string playerId, string playerName, bool itsMe)
    {
        int rank = GameManagerScript.pInstance.GetRank(playerId);
        // Ranks are 1-based: rank 1 fills slot 0, so a rank above the slot count throws.
        UserNameLabels[rank - 1].gameObject.SetActive(true);
        float time = GameManagerScript.pInstance.GetFinishTime(playerId);
        // A finish time of exactly 999998 shows a waiting row with a dashed score; larger values
        // show Left, smaller ones a formatted time.
        if (time == 999998)
        {
            UserNameLabels[rank - 1].text = rank + ". Waiting for Result";
        }
        else
        {
            UserNameLabels[rank - 1].text = rank + ". " + playerName;
        }

        UserScoreLabels[rank - 1].gameObject.SetActive(true);
        if (time < 999998)
        {
            UserScoreLabels[rank - 1].text = GameOverScript.pInstance.FormatTime(time);
        }
        else if (time == 999998)
        {
            UserScoreLabels[rank - 1].text = "--:--:--";
        }
        else
        {
            UserScoreLabels[rank - 1].text = "Left";
        }

        if (itsMe)
        {
            // labelColors needs two entries: index 1 marks the local player, index 0 everyone
            // else.
            UserNameLabels[rank - 1].color = labelColors[1];
            UserScoreLabels[rank - 1].color = labelColors[1];
        }
        else
        {
            UserNameLabels[rank - 1].color = labelColors[0];
            UserScoreLabels[rank - 1].color = labelColors[0];
        }
    }



    private void ResetResults()
    {
        // Assumes at least four slots in each label array; only slots reached by a rank are shown
        // again.
        for (int i = 0; i < 4; i++)
        {
            UserNameLabels[i].gameObject.SetActive(false);
            UserScoreLabels[i].gameObject.SetActive(false);
        }
    }
}
