/*
 * Stores per-maze-size best times in userData.xml under the persistent data path, as a users root
 * holding user elements whose size attributes each keep one time. Start creates the file when it
 * is missing and seeds a SampleUser. AddMessage adds a LocalPlayer, AddTime records a finished run
 * for LocalPlayer, and ReadMessage and ReBulidData list or wipe the users. Each operation is a
 * coroutine that waits on a WWW request for the file, reloads it into the shared doc, edits it and
 * saves it to path, so the file on disk carries the data from one call to the next. Other scripts
 * reach the component through GetInstance.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;
using UnityEngine.UI;
public class DataManage : MonoBehaviour {
    public Text OutPutMessage;
    public InputField PlayerName;
    public InputField PassWorld;
    public GameObject LoginPanel;
    public GameObject SaveSuccess;
    public GameObject New;
    /// <summary>
    /// Shared by all the coroutines below. Each one replaces doc with a fresh load from disk after
    /// its request finishes and refreshes nodelist from it, so neither field carries state between
    /// calls.
    /// </summary>
    XmlDocument doc;
    XmlNodeList nodelist;
    WWW www;
    /// <summary>
    /// Start sets this to the same value as path, so the request and doc.Load both use a plain file
    /// path.
    /// </summary>
    string wwwpath;
    string path;
    //传入需要更新的关卡大小为哪个文本
    int Msize;
    //储存需要更新的时间
    string Mtime;
    float OldTime;
    /// <summary>
    /// Holds the time AddT writes back when a time is already stored: the lower of the new time and
    /// the stored one.
    /// </summary>
    float timetoin;
    private static DataManage instance;
    /// <summary>
    /// Returns the first instance that ran Awake. It is null until then, and later instances never
    /// replace it.
    /// </summary>
    public static DataManage GetInstance() {
        return instance;
    }
    void Awake() {
        if (instance == null) {
            instance = this;
        }
    }
    // Use this for initialization
    void Start() {
        path = Application.persistentDataPath + "/userData.xml";
        wwwpath = path;
        print(path);
        SetFileToPersistent();
    }
    // Update is called once per frame
    void Update() {

    }
    /// <summary>
    /// When no file is at path, writes one holding only an empty users root and starts the
    /// coroutine that seeds it. An existing file is left untouched and is not seeded.
    /// </summary>
    void SetFileToPersistent() {
        if (!File.Exists(path)) {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("users");
            doc.AppendChild(root);
            doc.Save(path);
            OutPutMessage.text = "添加Xml";
            StartCoroutine(SetFileToPersistent1());
        }
        else {
            OutPutMessage.text = "已存在Xml文件";
        }
    }
    /// <summary>
    /// Loads the file that was just created and, if users has no children, appends a SampleUser
    /// whose size attributes are all 1, then saves. An error reported before the wait ends the
    /// coroutine with the message shown.
    /// </summary>
    IEnumerator SetFileToPersistent1() {
        www = new WWW(wwwpath);
        if (www.error != null) {
            OutPutMessage.text = www.error;
            print("路径：  " + wwwpath);
            print("出错");
            yield break;
        }
        else {
            OutPutMessage.text = "没有错误";
        }
        yield return www;
        doc = new XmlDocument();
        doc.Load(wwwpath);
        XmlNode root = doc.SelectSingleNode("users");
        nodelist = doc.SelectSingleNode("users").ChildNodes;//有多少个用户
        // The XmlNodeList indexer returns null for an index past the end, so this is null exactly
        // when users is empty.
        if (nodelist[0] != null) {
        }
        else {
            XmlElement node = doc.CreateElement("user");
            node.SetAttribute("name", "SampleUser");
            node.SetAttribute("size10", "1");
            node.SetAttribute("size15", "1");
            node.SetAttribute("size20", "1");
            node.SetAttribute("size25", "1");
            node.SetAttribute("size30", "1");
            node.SetAttribute("size35", "1");
            node.SetAttribute("size40", "1");
            node.SetAttribute("size45", "1");
            node.SetAttribute("size50", "1");
            node.SetAttribute("size55", "1");
            node.SetAttribute("size60", "1");
            node.SetAttribute("size65", "1");
            node.SetAttribute("size70", "1");
            node.SetAttribute("size75", "1");
            node.SetAttribute("size80", "1");
            node.SetAttribute("size85", "1");
            node.SetAttribute("size90", "1");
            node.SetAttribute("size95", "1");
            node.SetAttribute("size100", "1");
            node.SetAttribute("size105", "1");
            node.SetAttribute("size110", "1");
            node.SetAttribute("size115", "1");
            node.SetAttribute("size120", "1");
            node.SetAttribute("size125", "1");
            root.AppendChild(node);
            doc.Save(path);
        }
    }
    /// <summary>
    /// Reloads the file after the request completes and hands over to Add, which works on the
    /// freshly loaded doc. ReadXML and DeleteXML below follow the same pattern without the error
    /// check.
    /// </summary>
    IEnumerator WriteXML() {
        www = new WWW(wwwpath);
        if (www.error != null) {
            OutPutMessage.text = www.error;
            yield break;
        }
        else {
            OutPutMessage.text = "没有错误";
        }
        yield return www;
        doc = new XmlDocument();
        doc.Load(wwwpath);
        OutPutMessage.text = "加载成功";
        print("加载成功");
        Add();
    }
    IEnumerator ReadXML() {
        www = new WWW(wwwpath);
        yield return www;
        doc = new XmlDocument();
        doc.Load(wwwpath);
        print("加载成功");
        ReadXml();
    }
    IEnumerator DeleteXML() {
        www = new WWW(wwwpath);
        yield return www;
        doc = new XmlDocument();
        doc.Load(wwwpath);
        print("加载成功");
        Deletedada();
    }
    /// <summary>
    /// Gives LocalPlayer one attribute per maze size from 10 to 125 in steps of 5, 24 in all. Each
    /// starts at 0, the value AddT treats as no time recorded. Both branches save and then call
    /// CreatMaze1's SetSizeButton.
    /// </summary>
    void Add() {
        nodelist = doc.SelectSingleNode("users").ChildNodes;//有多少个用户
        // If a user named LocalPlayer already exists, the file is only re-saved, so repeated calls
        // never add another user.
        if (doc.SelectSingleNode("users/user[@name='LocalPlayer']") != null) {
            doc.Save(path);
            OutPutMessage.text = "信息添加成功";
            CreatMaze1.GetInstance().SetSizeButton();
        }
        else {
            XmlNode root = doc.SelectSingleNode("users");
            XmlElement node = doc.CreateElement("user");
            node.SetAttribute("name", "LocalPlayer");


            node.SetAttribute("size10", "0");
            node.SetAttribute("size15", "0");
            node.SetAttribute("size20", "0");
            node.SetAttribute("size25", "0");
            node.SetAttribute("size30", "0");
            node.SetAttribute("size35", "0");
            node.SetAttribute("size40", "0");
            node.SetAttribute("size45", "0");
            node.SetAttribute("size50", "0");
            node.SetAttribute("size55", "0");
            node.SetAttribute("size60", "0");
            node.SetAttribute("size65", "0");
            node.SetAttribute("size70", "0");
            node.SetAttribute("size75", "0");
            node.SetAttribute("size80", "0");
            node.SetAttribute("size85", "0");
            node.SetAttribute("size90", "0");
            node.SetAttribute("size95", "0");
            node.SetAttribute("size100", "0");
            node.SetAttribute("size105", "0");
            node.SetAttribute("size110", "0");
            node.SetAttribute("size115", "0");
            node.SetAttribute("size120", "0");
            node.SetAttribute("size125", "0");



            root.AppendChild(node);
            doc.Save(path);
            OutPutMessage.text = "信息添加成功";

            CreatMaze1.GetInstance().SetSizeButton();
        }
    }
    /// <summary>
    /// Writes each user's name into OutPutMessage in turn, so the text left showing belongs to the
    /// last user. A user without a name attribute gets an empty string from GetAttribute and shows
    /// the no-data message instead. The document is saved back unchanged.
    /// </summary>
    void ReadXml() {
        nodelist = doc.SelectSingleNode("users").ChildNodes;
        if (nodelist[0] != null) {
            foreach (XmlNode xn in nodelist) {
                XmlElement xe = (XmlElement)xn;
                if (xe.GetAttribute("name") != string.Empty) {
                    OutPutMessage.text = xe.GetAttribute("name");
                    print("有数据");
                }
                else {
                    OutPutMessage.text = "没有数据";
                    print("没有有数据");
                }
            }
                doc.Save(path);
        }
        else {
            OutPutMessage.text = "该节点不存在";
        }
    }
    /// <summary>
    /// Clears each user's attributes and children, then removes every child of users, leaving the
    /// file as an empty users root.
    /// </summary>
    void Deletedada() {
        nodelist = doc.SelectSingleNode("users").ChildNodes;
        foreach (XmlNode xn in nodelist) {
            XmlElement xe = (XmlElement)xn;
            xn.RemoveAll();//删除对应的子节点
        }
        doc.SelectSingleNode("users").RemoveAll();//删除对应的子节点
        doc.Save(path);
    }

    /// <summary>
    /// UserName is set before the load starts, so it is already LocalPlayer by the time Add runs
    /// after the yield.
    /// </summary>
    public void AddMessage() {
        CreatMaze1.GetInstance().UserName = "LocalPlayer";
        StartCoroutine(WriteXML());
    }
    public void ReadMessage() {
        StartCoroutine(ReadXML());
    }
    /// <summary>
    /// The message is cleared at once, before DeleteXML has loaded the file, because the coroutine
    /// only continues after its request yields.
    /// </summary>
    public void ReBulidData() {
        StartCoroutine(DeleteXML());
        OutPutMessage.text = string.Empty;
    }

    /// <summary>
    /// Compares the password field with the literal superuser. On a match, switches CreatMaze1 to
    /// SampleUser, whose sizes were seeded with 1, and calls SetSizeButton; otherwise activates
    /// LoginPanel.
    /// </summary>
    public void SuperUser() {
        if (PassWorld.text == "superuser") {
            CreatMaze1.GetInstance().UserName = "SampleUser";
            CreatMaze1.GetInstance().SetSizeButton();
        }
        else {
            LoginPanel.SetActive(true);
        }
    }

    //通过判断是否找到对应关卡数据以及时间比对来更新最佳时间
    IEnumerator AddT() {
        // Only the LocalPlayer user is changed. A stored 0 takes the new time as is; otherwise the
        // lower time is kept, and New is shown only when the new time is strictly lower. For
        // example, a stored 12.5 with Mtime 10.2 stores 10.2 and shows New, while Mtime 15 keeps
        // 12.5 and hides New. The status text is rewritten for every user, so it ends with the
        // result for the last one in the file.
        www = new WWW(wwwpath);
        if (www.error != null) {
            SaveSuccess.GetComponent<Text>().text = www.error;
            yield break;
        }
        else {
            SaveSuccess.GetComponent<Text>().text = "没有错误";
        }
        yield return www;
        doc = new XmlDocument();
        doc.Load(wwwpath);
        SaveSuccess.GetComponent<Text>().text = "文件加载完毕";
        nodelist = doc.SelectSingleNode("users").ChildNodes;//有多少个用户
        foreach (XmlNode xn in nodelist) {
            XmlElement xe = (XmlElement)xn;
            if (xe.GetAttribute("name") == "LocalPlayer") {
                SaveSuccess.GetComponent<Text>().text = "找到文件";
                // For Msize 35 the attribute is size35. A size with no such attribute yields an
                // empty string, so float.Parse throws a FormatException and the file is not saved.
                if (float.Parse(xe.GetAttribute("size" + Msize)) == 0) {
                    xe.SetAttribute("size" + Msize, float.Parse(Mtime).ToString());
                }
                else {
                    if(float.Parse(Mtime) < float.Parse(xe.GetAttribute("size" + Msize))) {
                        timetoin = float.Parse(Mtime);
                        New.SetActive(true);
                    }
                    else {
                        timetoin = float.Parse(xe.GetAttribute("size" + Msize));
                        New.SetActive(false);
                    }

                    xe.SetAttribute("size" + Msize, timetoin.ToString());
                }
                SaveSuccess.GetComponent<Text>().text = "size" + Msize + "      " + xe.GetAttribute("size" + Msize);
            }
            else {
                SaveSuccess.GetComponent<Text>().text = "size" + Msize + "    没有找到文件";
                print(xe.GetAttribute("name"));
                print("没有有数据");
            }
        }
        doc.Save(path);
    }
    //传入关卡大小以及时间
    public void AddTime(int size, string time) {
        // AddT reads these fields only after its request yields, so a second AddTime call in that
        // gap replaces the values the first run will use.
        Msize = size;
        Mtime = time;
        SaveSuccess.GetComponent<Text>().text = "跳转到添加";
        StartCoroutine(AddT());
    }
    /// <summary>
    /// Returns the smaller of the two parsed values and keeps Old on a tie. If either string fails
    /// to parse, the call throws.
    /// </summary>
    float Change(string Old, string New) {
        if (float.Parse(New) < float.Parse(Old)) {
            return float.Parse(New);
        }
        else {
            return float.Parse(Old);
        }
    }
}
