/*
 * On start, schedules an Android local notification from the inspector fields, first cancelling
 * any pending one with the same request id so that repeated starts do not stack duplicates.
 */
using UnityEngine;
using Prime31;

public class LocalNotify : MonoBehaviour
{
    public long time;
    public string title;
    public string subTitle;
    public string tickerText;
    public string extraInfo;
    public int request;
    public string smallIcon;
    public string largeIcon;

    // Use this for initialization
    void Start()
    {
        SetNotification();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void SetNotification()
    {
        EtceteraAndroid.cancelNotification(request);
        EtceteraAndroid.scheduleNotification(time, title, subTitle, tickerText, extraInfo, request);
    }
}
