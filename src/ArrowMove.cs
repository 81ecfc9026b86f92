/*
 * Button handlers that push Tps across the X-Z plane: each press adds 5 in one direction, and
 * picking a different direction from the last press zeroes the velocity first. The script also
 * toggles the AndroidTouch on this object and mirrors its enabled state in a text.
 */
using UnityEngine;
using UnityEngine.UI;
public class ArrowMove : MonoBehaviour {
	public GameObject Tps;
	/// <summary>
	/// Holds the last direction code (1 up, 2 down, 3 left, 4 right) and starts at 0, so the first
	/// press always resets. For example, UP, UP then Down gives z 5, 10, then -5, ignoring physics
	/// in between.
	/// </summary>
	private int Old;
	private int New;
	public Text aaa;
	void Start () {
		
	}
	void Update () {
		// GetComponent returns null when no AndroidTouch sits on this GameObject, so this line
		// throws in that case.
		aaa.text = gameObject.GetComponent<AndroidTouch>().enabled.ToString();
	}

	public void UP()
	{
		New = 1;
		if(New!=Old)
		{
			Tps.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
			Old = New;
		}
		Tps.GetComponent<Rigidbody>().velocity = Tps.GetComponent<Rigidbody>().velocity + new Vector3(0, 0, 5);
	}
	public void Down()
	{
		
		New = 2;
		if(New!=Old)
		{
			Tps.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
			Old = New;
		}
		Tps.GetComponent<Rigidbody>().velocity = Tps.GetComponent<Rigidbody>().velocity + new Vector3(0, 0, -5);
	}
	public void Left()
	{
		New = 3;
		if(New!=Old)
		{
			Tps.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
			Old = New;
		}
		Tps.GetComponent<Rigidbody>().velocity = Tps.GetComponent<Rigidbody>().velocity + new Vector3(-5, 0, 0);
	}
	public void Right()
	{
		New = 4;
		if(New!=Old)
		{
			Tps.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
			Old = New;
		}
		Tps.GetComponent<Rigidbody>().velocity = Tps.GetComponent<Rigidbody>().velocity + new Vector3(5, 0, 0);
	}

	public void CloseTouch()
	{
		GetComponent<AndroidTouch>().enabled = false;
	}

	public void OpenTouch()
	{
		GetComponent<AndroidTouch>().enabled = true;
	}
}
