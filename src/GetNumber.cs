/*
 * Turns a button named after a maze size into a start button. Its child label shows the name, and
 * a click passes the parsed name to CreatMaze1 as Size, resets its markers and timer flags, builds
 * the terrain and closes the menu two levels up.
 */
using UnityEngine;
using UnityEngine.UI;
public class GetNumber : MonoBehaviour {

	// Use this for initialization
	void Start () {
        transform.GetChild(0).GetComponent<Text>().text = transform.name;
        gameObject.GetComponent<Button>().onClick.AddListener(StartGame);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    void StartGame()
    {
        CreatMaze1.GetInstance().CancelInvoke();
        CreatMaze1.GetInstance().Sign.transform.GetChild(0).transform.localScale = new Vector3(0, 0, 0);//设置箭头消失
        CreatMaze1.GetInstance().Tps.SetActive(false);//设置人物消失
        CreatMaze1.GetInstance().Tsign.SetActive(false);//设置边界箭头消失
        CreatMaze1.GetInstance().signIsShowed = false;
        // A button named 25 sets Size to 25. A name that is not a whole number makes int.Parse
        // throw, which stops the rest of the setup.
        CreatMaze1.GetInstance().Size = int.Parse(transform.name);//为大小为该文本
        CreatMaze1.GetInstance().start = true;//开始生成编辑好的记位置
        CreatMaze1.GetInstance().InitTerrain();//生成地形
        CreatMaze1.GetInstance().StartTime = false;
        gameObject.transform.parent.parent.gameObject.SetActive(false);//关闭第一级菜单
    }
}
