using UnityEngine;

public class DestroyMe : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// 每个子物体的销毁函数
    /// </summary>
    public void DestroyThis()
    {
        // Called by TestDestroy's BroadcastMessage by name, so this method must stay named
        // DestroyThis.
        Destroy(gameObject);
    }
}
