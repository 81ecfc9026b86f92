using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;
using UnityEngine.UI;
public class DataManagetest : MonoBehaviour {
    public Text OutPutMessage;
    XmlDocument doc;
    XmlNodeList nodelist;
    WWW www;
    string wwwpath;
    string path;
    // Use this for initialization
    void Start() {
        path = Application.persistentDataPath + "/userData.xml";
        wwwpath = "file://" + path;
        print(path);
    }
    // Update is called once per frame
    void Update() {

    }

    void SetFileToPersistent() {
        if (!File.Exists(path)) {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("users");
            doc.AppendChild(root);
            doc.Save(path);
            OutPutMessage.text = "添加Xml";
        }
        else {
            OutPutMessage.text = "已存在Xml文件";
        }
    }

    /// <summary>
    /// Here the error is checked after the wait, once the request has finished.
    /// </summary>
    IEnumerator WriteXML() {
        www = new WWW(wwwpath);
        yield return www;
        if (www.error != null) {
            OutPutMessage.text = www.error;
            yield break;
        }
        else {
            OutPutMessage.text = "没有错误";
        }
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
    /// Appends a new SampleUser holding only a name on every call, with no check for an existing
    /// one. Calling AddMessage three times leaves three such users.
    /// </summary>
    void Add() {
        XmlNode root = doc.SelectSingleNode("users");
        XmlElement node = doc.CreateElement("user");
        node.SetAttribute("name", "SampleUser");
        root.AppendChild(node);
        doc.Save(path);
        OutPutMessage.text = "信息添加成功";
    }
    /// <summary>
    /// The text left in OutPutMessage is the last user's name, or the no-data message.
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
    /// Empties every user, then drops them all from users, leaving an empty root.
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

    public void AddMessage() {
        StartCoroutine(WriteXML());
    }
    public void ReadMessage() {
        StartCoroutine(ReadXML());
    }
    /// <summary>
    /// The text is cleared immediately, but the file is wiped only after the coroutine's request
    /// yields.
    /// </summary>
    public void ReBulidData() {
        StartCoroutine(DeleteXML());
        OutPutMessage.text = string.Empty;
    }
}
