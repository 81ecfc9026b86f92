using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scene is the engine's one global state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts SampleScene as the start program does, with persistentDataPath in a new folder,
// and plays it through the start program's commands.
public class GameTests : IDisposable
{
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public GameTests() => Program.Start(folder);

    public void Dispose() => Directory.Delete(folder, true);

    static void Run(params string[] commands)
    {
        foreach (string command in commands) Program.Run(command, TextWriter.Null);
    }

    static string Text(string name) => Program.Find<Text>(name).text;

    static GameObject SizeButton(string size) => Program.Find<Button>(size).gameObject;

    XmlElement User(string name)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(folder, "userData.xml"));
        return (XmlElement)doc.SelectSingleNode("users/user[@name='" + name + "']");
    }

    // Stores a best time in userData.xml, as if the player had cleared that size before.
    void SetTime(string name, string size, string time)
    {
        XmlElement user = User(name);
        user.SetAttribute("size" + size, time);
        user.OwnerDocument.Save(Path.Combine(folder, "userData.xml"));
    }

    // Grows a maze until its exit stands.
    static void Grow()
    {
        for (int i = 0; i < 2000 && !Engine.objects.Any(o => o.name == "End(Clone)"); i++) Engine.Frame();
    }

    [Fact]
    public void StartWritesSampleUserAndLabelsTheSizeButtons()
    {
        Run("frames 2");
        XmlElement sample = User("SampleUser");
        Assert.Equal(24, sample.Attributes.Count - 1);
        Assert.All(sample.Attributes.Cast<XmlAttribute>().Skip(1), size => Assert.Equal("1", size.Value));
        Assert.Equal("15", SizeButton("15").transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("15X15", SizeButton("15").transform.GetChild(2).GetComponent<Text>().text);
    }

    [Fact]
    public void ASizeButtonGrowsThatMazeAndStartsTheTimer()
    {
        Run("frames 2", "click AddMessage", "frames 3");
        SetTime("LocalPlayer", "10", "3.5");
        Run("click AddMessage", "frames 3", "click 15");
        Grow();
        CreatMaze1 game = CreatMaze1.GetInstance();
        Assert.False(game.NanDu[0].activeSelf);
        StringWriter map = new StringWriter();
        Program.Run("map", map);
        string[] rows = map.ToString().Split(Environment.NewLine).Reverse().Skip(1).ToArray();
        for (int i = 0; i < 15; i += 2)
        {
            for (int j = 0; j < 15; j += 2) Assert.NotEqual('#', rows[i][j]);
        }
        Assert.Equal('O', rows[0][0]);
        Assert.Equal('E', rows[14][14]);
        Run("frames 30");
        string time = Text("Times");
        Run("frames 5");
        Assert.True(float.Parse(Text("Times")) > float.Parse(time));
        Assert.False(game.StartPanel.activeSelf);
    }

    [Fact]
    public void ASwipeSetsTheBallsVelocityClampedAt30()
    {
        Rigidbody ball = Program.Find<Rigidbody>("Tps");
        Run("swipe 90 -20");
        Assert.Equal(27, ball.velocity.x, 3);
        Assert.Equal(-6, ball.velocity.z, 3);
        Assert.Equal(ball.velocity.ToString(), Text("speed"));
        Run("swipe 200 0");
        Assert.Equal(30, ball.velocity.x);
    }

    [Fact]
    public void TheXmlFilePanelCopiesTheResourceAndItsButtonsWork()
    {
        Assert.Contains("<child>Hello XML</child>", File.ReadAllText(Path.Combine(folder, "test.xml")));
        Run("click changeBtn");
        Assert.False(Program.Find<Text>("inputBox").enabled);
        Run("click changeBtn", "click readBtn");
        Assert.True(Program.Find<Text>("inputBox").enabled);
        Assert.Equal("Hello XML 3", Text("result"));
    }
}
