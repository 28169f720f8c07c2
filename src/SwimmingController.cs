/*
 * Each Update marks inWater while the object's y is below waterLevel.
 */
using UnityEngine;

public class SwimmingController : MonoBehaviour {
    public float waterLevel;
    public bool inWater;

    void Update () {
        inWater = transform.position.y < waterLevel;
    }
}
