using UnityEngine;

public class TestDestroy : MonoBehaviour {
    private static TestDestroy instance;
    public static TestDestroy GetInstance()
    {
        return instance;
    }
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

    }
    // Use this for initialization
    void Start() {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// 销毁所有子物体
    /// </summary>
    public void DestroyChild()
    {
        // Sends DestroyThis to this object and all of its children, and each DestroyMe that
        // receives it removes its own object.
        BroadcastMessage("DestroyThis");
    }
}
