using UnityEngine;

public class DayNightSurvival : MonoBehaviour {
    // Where a new game starts, in degrees of the day.
    public float offsetDayInGrad = 90;
    // The time of day in degrees, 0-360.
    public float stime;
    // Seconds of game time a day lasts.
    public float dayLength = 600;
    public Transform sun;

    void Update () {
        AddTime (Time.deltaTime / dayLength);
        UpdateTime ();
    }

    // Moves the time on by part of a day; past 360 degrees a new day begins.
    public void AddTime (float part) {
        stime += part * 360;
        if (stime >= 360) {
            stime -= 360;
            GameController.Instance.Day++;
        }
    }

    // Turns the sun to the time of day.
    public void UpdateTime () {
        sun.rotation = Quaternion.Euler (stime - 90, 0, 0);
    }
}
