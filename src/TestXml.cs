/*
 * On first run, copies the testXml text asset from Resources to test.xml in the persistent data
 * path, loads it into doc and wires three buttons to one click handler. The handler counts every
 * click and picks an action by comparing the clicked object's name with each button's name. Save
 * writes doc back, read shows the root/child text with the count, and change toggles the input
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using System.IO;

public class TestXml : MonoBehaviour
{
    //点击的次数
    int tapCount;
    //xml文档
    XmlDocument doc;
    public GameObject uiroot;
    public GameObject saveBtn;

    public GameObject changeBtn;

    public GameObject readBtn;

    public Text result;

    public Text displayInput;

    public Text inputBox;

    private string path;

    /// <summary>
    /// SetFileToPersistent must run before LoadXml so that the file exists when it is loaded. Each
    /// pass of the foreach gets its own btn variable, so every listener passes its own button.
    /// </summary>
    void Start()
    {
        path = Application.persistentDataPath + "/test.xml";
        SetFileToPersistent();
        LoadXml();
        foreach (GameObject btn in new[] { saveBtn, changeBtn, readBtn })
        {
            btn.GetComponent<Button>().onClick.AddListener(() => OnBtnClick(btn));
        }
    }
    /// <summary>
    /// 点击任一按钮：点击次数加一，再用IsBtn找出被点击的按钮，执行它的方法
    /// </summary>
    void OnBtnClick(GameObject target)
    {
        tapCount++;
        // Names are checked in save, read, change order, so if two buttons shared a name the
        // earlier button's action would run.
        if (IsBtn(target, saveBtn.name))
        {
            SaveXml();
        }
        else if (IsBtn(target, readBtn.name))
        {
            ReadXml();
        }
        else if (IsBtn(target, changeBtn.name))
        {
            ControlInputBtn();
        }
    }
    void SetFileToPersistent()
    {
        FileInfo fileInfo = new FileInfo(path);
        if (!fileInfo.Exists)
        {
            TextAsset ta = Resources.Load("TestXml/testXml") as TextAsset;
            string text = ta.text;
            StreamWriter sw = fileInfo.CreateText();
            sw.Write(text);
            sw.Close();
            sw.Dispose();
            result.text = "添加Xml";
        }
        else
        {
            result.text = "已存在Xml文件";
        }
    }
    /// <summary>
    /// 加载xml文件
    /// </summary>
    void LoadXml()
    {
        doc = new XmlDocument();
        doc.Load(path);
    }

    /// <summary>
    /// 判断传过来的游戏物体的名字是否是要找的btn按钮
    /// </summary>
    /// <param name="target">传过来的游戏物体</param>
    /// <param name="name">指定要查找的游戏物体的名字</param>
    /// <returns></returns>
    bool IsBtn(GameObject target, string name)
    {
        if (target.name.Equals(name))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 读取xml文件中文件
    /// </summary>
    void ReadXml()
    {
        //获取节点
        XmlNode node = GetNode();
        //获取节点读取的信息
        string firstLevelName = node.InnerText;
        //用读取的信息修改result文本展示的内容
        result.text = firstLevelName + " " + tapCount.ToString();
    }
    //控制输入接口显示及隐藏
    void ControlInputBtn()
    {
        // Toggles the Text component's enabled flag, which hides or shows the text without
        // deactivating its object.
        if (inputBox.enabled)
        {
            inputBox.enabled = false;
        }
        else
        {
            inputBox.enabled = true;
        }
    }
    /// <summary>
    /// 保存Xml文件
    /// </summary>
    void SaveXml()
    {
        // Writes the in-memory document back over the same file it was loaded from.
        doc.Save(path);
        Debug.Log("对保存有反应");
    }
    /// <summary>
    /// 获取XMl文件中的节点
    /// </summary>
    /// <returns></returns>
    XmlNode GetNode()
    {
        //找到root文件下的child相当于选中xml下指定的节点
        return doc.SelectSingleNode("root/child");
    }
}
