/*
 * Any collision pauses the game by setting timeScale to 0 and shows FailPanel; PlayAgain reverses
 * both.
 */
using UnityEngine;

public class Out : MonoBehaviour {

    public GameObject FailPanel;
    public GameObject MainCamera;
    void OnCollisionEnter(Collision collision)
    {
        Time.timeScale = 0;
        FailPanel.SetActive(true);
    }
    public void PlayAgain()
    {
        Time.timeScale = 1;
        FailPanel.SetActive(false);
    }
}
