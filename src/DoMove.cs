/*
 * While the left mouse button is held, sets the Tps body's velocity from the mouse movement axes
 * times Speed. Mouse X maps to world X and mouse Y to world Z, with Y zeroed. Each release
 * increments a count shown in Times.
 */
using UnityEngine;
using UnityEngine.UI;
public class DoMove : MonoBehaviour
{
    public GameObject Tps;
    public Text Times;
    int time;
    // Use this for initialization
    void Start()
    {
    }
    float Speed = 15;
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Tps.GetComponent<Rigidbody>().velocity = new Vector3(Input.GetAxis("Mouse X") * Speed, 0, Input.GetAxis("Mouse Y") * Speed);
        }
        if (Input.GetMouseButtonUp(0))
        {
            time++;
            Times.text = time.ToString();
        }
    }
}
