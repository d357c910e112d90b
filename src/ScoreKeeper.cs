/*
 * Tracks score, coins, best lap times and best star ratings. Coins, laps and stars persist in
 * PlayerPrefs, and per-level keys append the level number, as in "Stars3". The coinOwned property
 * re-reads storage on every get and, on set, saves the value and refreshes the gameplay coin
 * label. CalculateStarReward turns race position, time and coins into a percentage, using the
 * per-level targets in levelValues.
 */
using System;
using UnityEngine;


[Serializable]
public class LevelData
{
    public float avgTime = 30f;
    public float totalCoins = 25f;
}
public class ScoreKeeper : MonoBehaviour
{

    #region PublicField
    public GameObject GamePlay_HUD;
    public UILabel GamePlay_Coin;
    public int Score;
    public int scoreIncrement;
    public int scoreFlipMultiplier;
    #endregion

    public float percent;

    #region PrivateField
    private int coin;
    private string coinKey = "CoinOwned"; //------ Coin key for retention
    public int defaultCoinAmt;
    public int coinIncrement;
    public int coinMutiplier;
    private string lapKey = "BestLap"; //------ Lap key for retention
    public int defaultTime;
    private string starKey = "Stars";
    public int defaultStar;
    #endregion PrivateField
    /// <summary>
    /// One entry per level, indexed by level number minus 1.
    /// </summary>
    public LevelData[] levelValues = new LevelData[35];

    void Start()
    {
    }

    public void ScoreUpdate(bool flip)
    {
        if (flip)
        {
            Score += scoreIncrement * scoreFlipMultiplier;
        }
        else
            Score += scoreIncrement;
    }
    public void ResetScore()
    {
        Score = 0;
    }
    public void ResetCoin()
    {
        coinOwned = defaultCoinAmt;
        Debug.Log("Coins Reset!");
    }
    public void CoinUpdate(bool flip)
    {
        if (flip)
        {
            coinOwned += coinIncrement * coinMutiplier;
        }
        else
            coinOwned += coinIncrement;
    }

    /*
	This function is a property , used as public coinOwned in other script
	*/
    public int coinOwned
    {
        get
        {
            coin = PlayerPrefs.GetInt(coinKey, defaultCoinAmt);
            return coin;
        }
        set
        {
            coin = value;
            PlayerPrefs.SetInt(coinKey, coin);
            DisplayCoin();
        }
    }
    private void DisplayCoin()
    {
        if(GamePlay_HUD.activeSelf)
            GamePlay_Coin.text = coinOwned.ToString();
    }
    public void SetBestLap(int lvl, float timer)
    {
        // Saves a lower time, or any time when the stored value is 0.
        if (timer < GetBestLap(lvl) || GetBestLap(lvl) == 0f)
        {
            PlayerPrefs.SetFloat(lapKey+lvl, timer);
        }
    }
    public float GetBestLap(int lvl)
    {
        return PlayerPrefs.GetFloat(lapKey + lvl, defaultTime);
    }

    public void SetBestStar(int lvl, float starCount)
    {
        // Only a higher rating replaces the saved one.
        if (starCount > GetBestStar(lvl))
        {
            PlayerPrefs.SetFloat(starKey + lvl, starCount);
        }
    }
    public float GetBestStar(int lvl)
    {
        return PlayerPrefs.GetFloat(starKey + lvl, defaultStar);
    }

    public float CalculateStarReward(int lvl, int playerPosition, float timeTaken, int coinsCollected)
    {
        percent = 0;
        
        //Position
        float minPos = AIManager.pInstance.minimumPositionToClear;
        // Position gives up to 50 points: with minPos 3, first place gives 3 × 50/3 = 50 and third
        // place gives about 16.7. Time gives 30 points up to avgTime, tapering to 0 at 1.5 ×
        // avgTime; with an avgTime of 30, a time of 40 gives 10.
        percent = ((minPos - playerPosition + 1) * (50 / minPos));
        //Time
        if (timeTaken <= levelValues[lvl - 1].avgTime)
        {
            percent += 30;
        }
        else
        {
            float extraTime = levelValues[lvl - 1].avgTime * 1.5f;

            if (timeTaken > extraTime)
            {
                //no reward range
                percent = percent;
            }
            else
            {
                percent += (extraTime - timeTaken) * 30 / (extraTime - levelValues[lvl - 1].avgTime);
            }
        }
        //Coin
        if (coinsCollected >= levelValues[lvl - 1].totalCoins)
        {
            percent += 20;
        }
        else
        {
            // Coins give 20 points at totalCoins, tapering to 0 at half of it: with 25 coins
            // needed, collecting 20 gives 7.5 × 20 / 12.5 = 12.
            float minCoinReq = levelValues[lvl - 1].totalCoins *0.5f;

            if (coinsCollected < minCoinReq)
            {
                //no reward range
                percent = percent;
            }
            else
            {
                percent += (coinsCollected - minCoinReq) * 20 / (levelValues[lvl - 1].totalCoins - minCoinReq);
            }
        }
        // The integer division truncates, so 89 percent gives 2 stars, 90 gives 3, and the maximum
        // of 100 also gives 3.
        float stars = ((int)percent)/30;
        SetBestStar(lvl, stars);
        return stars;
    }

    /// <summary>
    /// Maps values above 2 to 3, above 1 to 2 and above 0 to 1; anything else gives 0.
    /// </summary>
    private int RoundOff(float value)
    {
        if (value > 2.0f)
        {
            return 3;
        }
        else if (value > 1.0f)
        {
            return 2;
        }
        else if (value > 0)
        {
            return 1;
        }

        return 0;
    }
}
