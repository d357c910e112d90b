using UnityEngine;

public class InstansiateFinishPoint : MonoBehaviour
{

    /// <summary>
    /// Static handle set in Awake; if several instances exist, the last one to wake wins.
    /// </summary>
    public static InstansiateFinishPoint finishInstance;

    public GameObject FinishPoint;
    // Use this for initialization

    void Awake()
    {
        finishInstance = this;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
