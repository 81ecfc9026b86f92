using UnityEngine;
using UnityEngine.UI;
public class SetName : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Shows the object name twice, so a name of "20" gives "20X20".
        gameObject.GetComponent<Text>().text = transform.name + "X"+transform.name;
    }

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
