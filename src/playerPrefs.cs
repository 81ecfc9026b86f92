using UnityEngine;
using UnityEngine.UI;
public class playerPrefs : MonoBehaviour {
    public InputField TestInput;
    public Text TestText;
	// Use this for initialization
	void Start () {
             // GetString returns an empty string for a missing key, so empty means the key was
             // never set. This reads "username", the key that Writename writes.
             if (PlayerPrefs.GetString("username") == string.Empty)
             {
                 print("给自己取一个霸气的名字啊");
             }
             else
             {
                 print("老夫聊发少年狂");
                 print("这里面居然有值：  " + PlayerPrefs.GetString("username"));
            }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    //储存进字符串
    public void Writename()
    {
        // Writes under "username", the same key Read uses.
        PlayerPrefs.SetString("username", TestInput.text);    
    }
    //输出字符串
    public void Read()
    {
        TestText.text = PlayerPrefs.GetString("username");
    }
}
