/*
 * Starts the Umeng analytics SDK with logging turned on, then draws two buttons that report the
 * start and the finish of one named level.
 */
using UnityEngine;
using Umeng;

public class Example : MonoBehaviour
{
    void Start()
    {
        Analytics.StartWithAppKeyAndChannelId("app key", "App Store");

        Analytics.SetLogEnabled(true);
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(150, 100, 500, 100), "StartLevel"))
        {
            GA.StartLevel("your level name");
        }

        if (GUI.Button(new Rect(150, 300, 500, 100), "FinishLevel"))
        {
            GA.FinishLevel("your level name");
        }
    }
}
