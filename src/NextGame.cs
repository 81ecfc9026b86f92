/*
 * Any collision tells CreatMaze1 the level succeeded, then clears StartTime.
 */
using UnityEngine;

public class NextGame : MonoBehaviour {
    void OnCollisionEnter(Collision collision)
    {
        CreatMaze1.GetInstance().Success();
        CreatMaze1.GetInstance().StartTime = false;
    }
}
