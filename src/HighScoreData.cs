using UnityEngine;
using SmartLocalization;

public class HighScoreData : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {

    }

    void GetHighscore()
    {
        // Outer loop runs over four groups, the inner one over seven levels in each.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 7/*levels in each level*/; j++)
            {
            }
        }
    }
}
