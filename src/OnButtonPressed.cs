/*
 * Acts as an on-screen direction button. From pointer down until pointer up or exit, each frame
 * sets the Tps body's velocity to 10 units along the chosen axis.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnButtonPressed : MonoBehaviour,
    IPointerDownHandler,
    IPointerUpHandler,
    IPointerExitHandler
{
    bool isDown;
    float delay;
    float lastIsDownTime;
    public GameObject Tps;
    public bool Up;
    public bool Down;
    public bool Left;
    public bool Right;
    /// <summary>
    /// If several direction flags are set, the first in Up, Down, Left, Right order wins. Releasing
    /// only stops these per-frame updates; the velocity is not zeroed here, so the body keeps its
    /// last velocity.
    /// </summary>
    void Update()
    {
        if (isDown)
        {
            if (Up)
            {
                Tps.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 10);
            }
            else if (Down)
            {
                Tps.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -10);
            }
            else if (Left)
            {
                Tps.GetComponent<Rigidbody>().velocity = new Vector3(-10, 0, 0);
            }
            else if (Right)
            {
                Tps.GetComponent<Rigidbody>().velocity = new Vector3(10, 0, 0);
            }
            lastIsDownTime = Time.time;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        //记录按下时间点
        lastIsDownTime = Time.time;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isDown = false;
    }
}
