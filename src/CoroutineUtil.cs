using System.Collections;
using UnityEngine;

public static class CoroutineUtil {
    // Waits real time, so it runs on while the game is slowed or stopped.
    public static IEnumerator WaitForRealSeconds (float seconds) {
        float end = Time.realtimeSinceStartup + seconds;
        while (Time.realtimeSinceStartup < end) {
            yield return null;
        }
    }
}
