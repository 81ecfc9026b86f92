/*
 * Turns a one-finger swipe into a horizontal velocity on the Tps rigidbody each frame and shows it
 * in the speed text. On Moved frames, the touch delta's x drives world X and its y drives world Z,
 * each scaled by frame time and Speed, with the result capped at ±30.
 */
using UnityEngine;
using UnityEngine.UI;

public class AndroidTouch : MonoBehaviour {

	public Text speed;
	public GameObject Tps;
	private Vector2 m_screenPos;   // 触屏的屏幕坐标 
	private float Speed = 15f;


	/// <summary>
	/// Compares the distance between the old pair of points with that of the new pair and returns
	/// true only when it grew. For example, points 100 apart becoming 120 apart gives true, and an
	/// equal distance gives false.
	/// </summary>
	private bool isEnlarge(Vector2 oP1, Vector2 oP2, Vector2 nP1, Vector2 nP2) {
		float leng1 = Mathf.Sqrt((oP1.x - oP2.x) * (oP1.x - oP2.x) + (oP1.y - oP2.y) * (oP1.y - oP2.y));
		float leng2 = Mathf.Sqrt((nP1.x - nP2.x) * (nP1.x - nP2.x) + (nP1.y - nP2.y) * (nP1.y - nP2.y));
		if (leng1 < leng2) {
			return true;
		}
		else {
			return false;
		}
	}
	void Start () {
		// Lets Input report several fingers, yet Update acts only when exactly one finger is down,
		// so adding a second finger freezes the last velocity.
		Input.multiTouchEnabled = true;
	}
	void Update () {
		print("ceshi ");
		if (Input.touchCount > 0)   // 没有触碰时，将不会执行下面的代码 
		{
			if (Input.touchCount == 1)    // 单点触碰 
			{
				if (Input.touches[0].phase == TouchPhase.Began)
				{
					m_screenPos = Input.touches[0].position;
				}
				// Velocity is written only on Moved frames, so a resting or lifted finger leaves
				// the body moving at its last value.
				if (Input.touches[0].phase == TouchPhase.Moved)
				{
					// Each swipe axis is scaled by frame time and Speed, then clamped at 30, so
					// a fast swipe caps velocity at 30 while a slow one passes through unchanged.
					if (Input.touches[0].deltaPosition.x * Time.deltaTime * Speed > 30 && Input.touches[0].deltaPosition.y * Time.deltaTime * Speed > 30)
					{
						Tps.GetComponent<Rigidbody>().velocity = new Vector3(30, 0, 30);
					}
					else if (Input.touches[0].deltaPosition.x * Time.deltaTime * Speed > 30)
					{
						Tps.GetComponent<Rigidbody>().velocity = new Vector3(30, 0, Input.touches[0].deltaPosition.y * Time.deltaTime * Speed);
					}
					else if(Input.touches[0].deltaPosition.y * Time.deltaTime * Speed > 30)
					{
						Tps.GetComponent<Rigidbody>().velocity = new Vector3(Input.touches[0].deltaPosition.x * Time.deltaTime * Speed, 0, 30);
					}
					else if (Input.touches[0].deltaPosition.x * Time.deltaTime * Speed < -30 && Input.touches[0].deltaPosition.y * Time.deltaTime * Speed < -30)
					{
						Tps.GetComponent<Rigidbody>().velocity = new Vector3(-30, 0, -30);
					}
					else if (Input.touches[0].deltaPosition.x * Time.deltaTime * Speed < -30)
					{
						Tps.GetComponent<Rigidbody>().velocity = new Vector3(-30, 0, Input.touches[0].deltaPosition.y * Time.deltaTime * Speed);
					}
					else if (Input.touches[0].deltaPosition.y * Time.deltaTime * Speed < -30)
					{
						Tps.GetComponent<Rigidbody>().velocity = new Vector3(Input.touches[0].deltaPosition.x * Time.deltaTime * Speed, 0, -30);
					}
					else
					{
						Tps.GetComponent<Rigidbody>().velocity = new Vector3(Input.touches[0].deltaPosition.x * Time.deltaTime * Speed, 0, Input.touches[0].deltaPosition.y * Time.deltaTime * Speed);
					}
					speed.text = Tps.GetComponent<Rigidbody>().velocity.ToString();
					print(new Vector3(-Input.touches[0].deltaPosition.y * Time.deltaTime * 5, Input.touches[0].deltaPosition.x * Time.deltaTime * 5, 0));
				}
			}

		}
	}
}
