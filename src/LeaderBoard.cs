/*
 * Loads the top three times for a level from the game server and shows them in three rows of
 * labels, and posts the player's own time for a level to the same server. GetPlayerList starts a
 * GET request; the WaitForRequest coroutine waits on it and then hands the response text to
 * ProcessData. ProcessData resets the rows, parses the JSON "result" array and fills the name,
 * time and rank labels. SaveDataOnServer runs a coroutine that posts one JSON object holding the
 * device id, the stored player name, the level and the time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LeaderBoard : MonoBehaviour
{
    /// <summary>
    /// Parallel buffers for up to three server entries, indexed the same way as the label arrays.
    /// </summary>
    private string[] userID = new string[3], userName = new string[3];
    private float[] lapTiming = new float[3];
    public UILabel[] nameLabel, lapLabel, rankLabel;
    public ScoreKeeper scrMgr;
    /// <summary>
    /// Scratch fields reused by each FormatTime call.
    /// </summary>
    private string timeTaken;
    private int minutes, seconds, hundredths;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
        Debug.Log(www.text);

        ProcessData(www.text);
    }

    public void GetPlayerList(int level)
    {
        Debug.Log(level);
        WWW www = new WWW(GameConstants.serverAddress + "getTopScores/" + level);
        StartCoroutine(WaitForRequest(www));
    }
    private void ProcessData(string data)
    {
        // Only the name and time labels get the placeholder here; rank labels keep whatever text
        // they last had.
        for (int i = 0; i < 3; i++)
        {
            nameLabel[i].text = "???";
            lapLabel[i].text = "???";
        }
        JSONObject topScors = new JSONObject(data);
        topScors = topScors.GetField("result");
        Debug.Log(topScors);
        // A failed request (no text) or an answer with no "result" leaves the placeholders.
        if (topScors == null) return;
        // Entries are written into three-slot arrays, so the server's result array is expected to
        // hold at most three entries.
        for (int i = 0; i < topScors.Count; i++)
        {
            Debug.Log(topScors[i].GetField("userName"));
            userName[i] = topScors[i].GetField("userName").str;
            // Invariant culture makes a value such as "75.5" parse as 75.5 whatever the device
            // locale is.
            lapTiming[i] = float.Parse(topScors[i].GetField("timeElapsed").ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }
        // Rows past the number of returned entries keep the "???" placeholders set above.
        for (int i = 0; i < topScors.Count; i++)
        {
            nameLabel[i].text = userName[i].ToString();
            lapLabel[i].text = FormatTime(lapTiming[i]);
            rankLabel[i].text = (i + 1) + ".";
        }
    }

    IEnumerator PostData(int level, float time)
    {
        JSONObject result = new JSONObject(JSONObject.Type.ARRAY);
        JSONObject post = new JSONObject();

        post.AddField("userId", SystemInfo.deviceUniqueIdentifier);

        post.AddField("userName", PlayerPrefs.GetString("name"));
        post.AddField("level", level.ToString());
        post.AddField("timeElapsed", time);

        result.Add(post);
        // Only the single post object is sent, encoded as UTF-8 JSON.
        byte[] postArray = System.Text.Encoding.UTF8.GetBytes(post.ToString());

        Dictionary<string, string> header = new Dictionary<string, string>();
        header.Add("Content-Type", "application/json");
        WWW www = new WWW(GameConstants.serverAddress + "registerScore", postArray, header);
        yield return www;
    }

    public void SaveDataOnServer(int currentLevel, float time)
    {
        StartCoroutine(PostData(currentLevel, time));
    }

    /// <summary>
    /// Example: 75.5 gives minutes 1, seconds 15 and hundredths 7550 % 100 = 50, so the text is
    /// "01:15:50". A time of exactly 0 shows dashes instead.
    /// </summary>
    string FormatTime(float totalTime)
    {
        minutes = (int)totalTime / 60;
        seconds = (int)totalTime % 60;
        hundredths = (int)(totalTime * 100.0f) % 100;
        if (totalTime == 0)
        {
            timeTaken = "-- : -- : --";
        }
        else
        {
            timeTaken = string.Format("{0:00}" + ":" + "{1:00}" + ":" + "{2:00}", minutes, seconds, hundredths);
        }
        return timeTaken;
    }
}
