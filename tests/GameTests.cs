/*
 * Plays the maze game scene end to end, one test per fresh temporary folder that the constructor
 * passes to Program.Start. Each test sends text commands through Program.Run, then checks UI text,
 * engine objects and the userData.xml file the game saves in that folder. The helpers find scene
 * objects by name, read a size button's children by index, and reparse userData.xml on every call,
 * so a test always sees the last save. Grow steps frames until the exit clone exists, Map turns
 * the map command's output into rows by z index, and Log captures what goes to Console.Error.
 * Tests that need LocalPlayer run frames and click AddMessage first; before that click the user
 * entry does not exist.
 */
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
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own folder and never sees
    /// another test's saved files.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;

    public GameTests() => Program.Start(folder);

    /// <summary>
    /// Deletes recursively, taking userData.xml and test.xml that the game wrote during the test.
    /// </summary>
    public void Dispose() => Directory.Delete(folder, true);

    static void Run(params string[] commands)
    {
        // Command output is thrown away; Map passes its own writer when the output matters.
        foreach (string command in commands) Program.Run(command, TextWriter.Null);
    }

    static string Text(string name) => Program.Find<Text>(name).text;

    static GameObject SizeButton(string size) => Program.Find<Button>(size).gameObject;

    /// <summary>
    /// A size counts as open when its button is interactable, which the login tests tie to the
    /// stored best times.
    /// </summary>
    static bool Open(string size) => SizeButton(size).GetComponent<Button>().interactable;

    /// <summary>
    /// Child 1 holds the best-time label; child 0 holds the size number and child 2 the caption
    /// such as 15X15.
    /// </summary>
    static string BestTime(string size) => SizeButton(size).transform.GetChild(1).GetComponent<Text>().text;

    /// <summary>
    /// Sizes 10 to 125 in steps of 5: i = 0 gives "10", i = 23 gives "125".
    /// </summary>
    static readonly string[] Sizes = Enumerable.Range(0, 24).Select(i => (10 + 5 * i).ToString()).ToArray();

    XmlElement[] Users()
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(folder, "userData.xml"));
        return doc.SelectSingleNode("users").ChildNodes.Cast<XmlElement>().ToArray();
    }

    /// <summary>
    /// Returns null when no user has that name, which lets a test show LocalPlayer is absent before
    /// login.
    /// </summary>
    XmlElement User(string name) => Users().FirstOrDefault(user => user.GetAttribute("name") == name);

    // Stores a best time in userData.xml, as if the player had cleared that size before.
    void SetTime(string name, string size, string time)
    {
        // The user must already exist, and the file is saved at once so the next AddMessage click
        // reads the new time.
        XmlElement user = User(name);
        // The attribute name joins "size" and the number, so size 15 is stored as size15.
        user.SetAttribute("size" + size, time);
        user.OwnerDocument.Save(Path.Combine(folder, "userData.xml"));
    }

    // Grows a maze until its exit stands.
    static void Grow()
    {
        // The i == 0 term forces at least one frame so the click's work starts; the 2000 cap makes
        // a maze that never finishes fail the assert instead of hanging.
        for (int i = 0; i < 2000 && (i == 0 || !Engine.objects.Any(o => o.name == "End(Clone)")); i++) Engine.Frame();
        Assert.Contains(Engine.objects, o => o.name == "End(Clone)");
    }

    // The rows of the map command, the row of z index 0 first.
    static string[] Map()
    {
        StringWriter map = new StringWriter();
        Program.Run("map", map);
        // Reversing makes rows[0] the z = 0 row; blank lines are dropped.
        return map.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Reverse().ToArray();
    }

    // What the engine's log gets while the action runs.
    static string Log(Action action)
    {
        TextWriter stderr = Console.Error;
        StringWriter log = new StringWriter();
        // Console.Error is process-wide, which the disabled test parallelization keeps to one test
        // at a time.
        Console.SetError(log);
        action();
        Console.SetError(stderr);
        return log.ToString();
    }

    [Fact]
    public void StartWritesSampleUserAndLabelsTheSizeButtons()
    {
        Run("frames 2");
        XmlElement sample = User("SampleUser");
        // One attribute is the name; the other 24 are one per size, each set to 1.
        Assert.Equal(24, sample.Attributes.Count - 1);
        Assert.All(sample.Attributes.Cast<XmlAttribute>().Skip(1), size => Assert.Equal("1", size.Value));
        Assert.Equal("15", SizeButton("15").transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal("15X15", SizeButton("15").transform.GetChild(2).GetComponent<Text>().text);
    }

    [Fact]
    public void ASizeButtonGrowsThatMazeAndStartsTheTimer()
    {
        Run("frames 2", "click AddMessage", "frames 3");
        // A stored time for size 10 makes the second login open size 15.
        SetTime("LocalPlayer", "10", "3.5");
        Run("click AddMessage", "frames 3", "click 15");
        Grow();
        CreatMaze1 game = CreatMaze1.GetInstance();
        Assert.False(game.NanDu[0].activeSelf);
        string[] rows = Map();
        // In a 15 maze every cell with both indices even must be open, with the start O at 0,0 and
        // the exit E at 14,14.
        for (int i = 0; i < 15; i += 2)
        {
            for (int j = 0; j < 15; j += 2) Assert.NotEqual('#', rows[i][j]);
        }
        Assert.Equal('O', rows[0][0]);
        Assert.Equal('E', rows[14][14]);
        // Thirty frames let the timer start; five more must raise the Times value.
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
        // A swipe of 90 by -20 becomes velocity 27 and -6, a factor of 0.3; 200 would give 60 and
        // is clamped to 30.
        Assert.Equal(27, ball.velocity.x, 3);
        Assert.Equal(-6, ball.velocity.z, 3);
        Assert.Equal(ball.velocity.ToString(), Text("speed"));
        Run("swipe 200 0");
        Assert.Equal(30, ball.velocity.x);
    }

    [Fact]
    public void TheXmlFilePanelCopiesTheResourceAndItsButtonsWork()
    {
        // Start has copied the resource into the folder before any frame runs.
        Assert.Contains("<child>Hello XML</child>", File.ReadAllText(Path.Combine(folder, "test.xml")));
        // changeBtn toggles inputBox: the first click disables it, the second enables it again.
        Run("click changeBtn");
        Assert.False(Program.Find<Text>("inputBox").enabled);
        Run("click changeBtn", "click readBtn");
        Assert.True(Program.Find<Text>("inputBox").enabled);
        Assert.Equal("Hello XML 3", Text("result"));
    }

    [Fact]
    public void LoggingInAddsLocalPlayerOnceAndOpensTheClearedSizesAndTheNext()
    {
        Run("frames 2", "click AddMessage", "frames 3");
        // A new LocalPlayer gets 0 for every size, so only size 10 is open.
        Assert.All(User("LocalPlayer").Attributes.Cast<XmlAttribute>().Skip(1), size => Assert.Equal("0", size.Value));
        Assert.True(Open("10"));
        Assert.False(Open("15"));
        SetTime("LocalPlayer", "10", "3.5");
        SetTime("LocalPlayer", "15", "4.5");
        Run("click AddMessage", "frames 3");
        // A second login must not add a second LocalPlayer entry.
        Assert.Single(Users(), user => user.GetAttribute("name") == "LocalPlayer");
        // Cleared sizes show their times and the uncleared size 20 shows an empty label, yet 20 is
        // open as the next size while 25 stays shut.
        Assert.Equal(new[] { "3.5", "4.5", "" }, new[] { BestTime("10"), BestTime("15"), BestTime("20") });
        Assert.True(Open("20"));
        Assert.False(Open("25"));
    }

    [Fact]
    public void TheSuperUserPasswordOpensEverySizeAndAWrongOneShowsTheLoginPanel()
    {
        // A wrong password shows the login panel and opens no size; the right one opens all 24
        // with 1 as each best time.
        Run("frames 2", "type PassWorld wrong", "click SuperUser", "frames 3");
        Assert.True(DataManage.GetInstance().LoginPanel.activeSelf);
        Assert.False(Open("10"));
        Run("type PassWorld superuser", "click SuperUser", "frames 3");
        Assert.All(Sizes, size => Assert.True(Open(size) && BestTime(size) == "1"));
    }

    [Fact]
    public void ChallengeNextNewMapAndStartAgainGrowTheirMazes()
    {
        CreatMaze1 game = CreatMaze1.GetInstance();
        Run("click Chanlage");
        Grow();
        Assert.Equal(10, game.Size);
        Assert.False(game.NanDu[0].activeSelf);
        // After Next the exit stands at x = z = 13, and ReFlash then regrows at size 15 with the
        // Times label emptied.
        Run("click Next");
        Grow();
        Vector3 exit = Program.Find<NextGame>("End(Clone)").transform.position;
        Assert.Equal((13f, 13f), (exit.x, exit.z));
        Run("frames 5", "click ReFlash");
        Assert.Equal(string.Empty, Text("Times"));
        Grow();
        Assert.Equal(15, game.Size);
        Run("frames 5", "click StartGame");
        Assert.Equal(string.Empty, Text("Times"));
        Grow();
    }

    [Fact]
    public void ArrowsHeldArrowsAndDragsMoveTheBallAndTouchCanBeTurnedOff()
    {
        Rigidbody ball = Program.Find<Rigidbody>("Tps");
        // Two UP clicks give 10 on z; a Left click leaves only -5 on x, dropping the z part.
        Run("click UP", "click UP");
        Assert.Equal(10, ball.velocity.z);
        Run("click Left");
        Assert.Equal("(-5.0, 0.0, 0.0)", ball.velocity.ToString());
        Run("press Right", "frames 2");
        Assert.Equal("(10.0, 0.0, 0.0)", ball.velocity.ToString());
        // Holding Right for two frames gives 10 on x; a drag of 2 by -1 gives 30 and -15, a factor
        // of 15, and counts one move.
        Run("release Right", "drag 2 -1");
        Assert.Equal("(30.0, 0.0, -15.0)", ball.velocity.ToString());
        Assert.Equal("1", Text("Moves"));
        // With touch closed the swipe is ignored and x stays 30; reopened, swipe 90 gives 27
        // again.
        Run("click CloseTouch", "swipe 90 0");
        Assert.Equal("False", Text("aaa"));
        Assert.Equal(30, ball.velocity.x);
        Run("click OpenTouch", "swipe 90 0");
        Assert.Equal("True", Text("aaa"));
        Assert.Equal(27, ball.velocity.x, 3);
    }

    [Fact]
    public void ResetPutsTheBallBackAtTheStart()
    {
        // Moving the ball by hand checks that ReSetTps puts it back at -10, 1, -10.
        Program.Find<Transform>("Tps").position = new Vector3(3, 1, 3);
        Run("click ReSetTps");
        Assert.Equal("(-10.0, 1.0, -10.0)", Program.Find<Transform>("Tps").position.ToString());
    }

    [Fact]
    public void RepositionPulsesTheSignAndASecondPressHidesIt()
    {
        CreatMaze1 game = CreatMaze1.GetInstance();
        Transform arrow = game.Sign.transform.GetChild(0);
        // After 25 frames of pulsing the arrow's x scale is about 1; the second press hides the
        // sign and sets the scale to 0.
        Run("click RePosition", "frames 25");
        Assert.True(game.Sign.activeSelf);
        Assert.Equal(1, arrow.localScale.x, 2);
        Run("click RePosition");
        Assert.False(game.Sign.activeSelf);
        Assert.Equal(0, arrow.localScale.x);
    }

    [Fact]
    public void PauseAndFallingOutStopTheTimerUntilTheGameGoesOn()
    {
        GameObject failPanel = Program.Find<Out>("Out").FailPanel;
        Run("click Chanlage");
        Grow();
        Run("frames 5");
        string time = Text("Times");
        // Stop freezes the timer and Continiue restarts it; the NotEqual also stores the new time
        // for the next check.
        Run("click Stop", "frames 5");
        Assert.Equal(time, Text("Times"));
        Run("click Continiue", "frames 5");
        Assert.NotEqual(time, time = Text("Times"));
        // Hitting Out shows the fail panel and freezes the timer until PlayAgain hides it.
        Run("hit Out", "frames 5");
        Assert.True(failPanel.activeSelf);
        Assert.Equal(time, Text("Times"));
        Run("click PlayAgain", "frames 5");
        Assert.False(failPanel.activeSelf);
        Assert.NotEqual(time, Text("Times"));
    }

    [Fact]
    public void ReachingTheExitShowsSuccessAndStoresTheFirstTimeAsItIs()
    {
        Run("frames 2", "click AddMessage", "frames 3", "click 10");
        Grow();
        // The time is read right after the exit is hit; five frames later the stored size10 value
        // and the label still match it exactly.
        Run("frames 10", "hit End(Clone)");
        string time = Text("Times");
        Run("frames 5");
        Assert.True(CreatMaze1.GetInstance().SuccessPanel.activeSelf);
        Assert.Equal(time, User("LocalPlayer").GetAttribute("size10"));
        Assert.Equal(time, Text("Times"));
    }

    [Fact]
    public void AddTimeStoresOnlyForLocalPlayerAndKeepsTheBetterTime()
    {
        DataManage data = DataManage.GetInstance();
        Run("frames 2");
        // Before login AddTime changes nothing: SampleUser keeps 1 and no LocalPlayer is made.
        data.AddTime(10, "0.5");
        Run("frames 2");
        Assert.Equal("1", User("SampleUser").GetAttribute("size10"));
        Assert.Null(User("LocalPlayer"));
        Run("click AddMessage", "frames 3");
        SetTime("LocalPlayer", "20", "30.2");
        // 28.7 beats the stored 30.2, so it is saved and New is shown; the same time again leaves
        // the file alone and New hidden.
        data.AddTime(20, "28.7");
        Run("frames 2");
        Assert.Equal("28.7", User("LocalPlayer").GetAttribute("size20"));
        Assert.True(data.New.activeSelf);
        data.AddTime(20, "28.7");
        Run("frames 2");
        Assert.Equal("28.7", User("LocalPlayer").GetAttribute("size20"));
        Assert.False(data.New.activeSelf);
    }

    [Fact]
    public void ReloadWakesTheNewScenesScriptsAndASizeButtonWorksAgain()
    {
        CreatMaze1 oldGame = CreatMaze1.GetInstance();
        // ReLoad after Stop must set timeScale back to 1.
        Run("frames 2", "click Stop", "click ReLoad", "frames 2");
        Assert.Equal(1, Time.timeScale);
        // Unity's == reports a destroyed object as null, which Assert.Null would not see.
        Assert.True(oldGame == null);
        Assert.Same(Program.Find<CreatMaze1>("CreatMaze1"), CreatMaze1.GetInstance());
        Assert.Same(Program.Find<DataManage>("DataManage"), DataManage.GetInstance());
        Run("click AddMessage", "frames 3", "click 10");
        Grow();
    }

    [Fact]
    public void ReadShowsTheLastUserAndRebuildClearsTheUsers()
    {
        // ReadMessage shows the last user's name; after ReBulidData the users list is empty and
        // the not-found message appears.
        Run("frames 2", "click ReadMessage", "frames 2");
        Assert.Equal("SampleUser", Text("OutPutMessage"));
        Run("click ReBulidData", "frames 2", "click ReadMessage", "frames 2");
        Assert.Empty(Users());
        Assert.Equal("该节点不存在", Text("OutPutMessage"));
    }

    [Fact]
    public void TheXmlTestPanelAddsReadsAndClears()
    {
        Run("frames 2", "click TestAddMessage", "frames 2", "click TestReadMessage", "frames 2");
        // TestAddMessage adds a second SampleUser beside the one Start wrote.
        Assert.Equal(2, Users().Count(user => user.GetAttribute("name") == "SampleUser"));
        Assert.Equal("SampleUser", Text("TestOutPutMessage"));
        Run("click TestReBulidData", "frames 2", "click TestReadMessage", "frames 2");
        Assert.Equal("该节点不存在", Text("TestOutPutMessage"));
        File.Delete(Path.Combine(folder, "userData.xml"));
        // With the file deleted, adding reports a message that names userData.xml.
        Run("click TestAddMessage", "frames 2");
        Assert.Contains("userData.xml", Text("TestOutPutMessage"));
    }

    [Fact]
    public void AWrittenNameIsReadBackInTheNextRun()
    {
        Run("type TestInput 小明", "click Writename");
        // The written name survives a second Start on the same folder, which logs it while
        // loading.
        Assert.Contains("这里面居然有值：  小明", Log(() => Program.Start(folder)));
        Run("click Read");
        Assert.Equal("小明", Text("TestText"));
    }

    [Fact]
    public void DestroyChildRemovesTheChildrenThatDestroyThemselves()
    {
        // One frame must remove every Child object while leaving the TestDestroy parent.
        Run("click DestroyChild", "frames 1");
        Assert.DoesNotContain(Engine.objects, o => o.name.StartsWith("Child"));
        Assert.Contains(Engine.objects, o => o.name == "TestDestroy");
    }

    [Fact]
    public void PrintOutLogsTheGridACellALine()
    {
        Run("click Chanlage");
        Grow();
        string[] cells = Log(() => Run("click PrintOut")).Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        // Each logged line is one cell, 0 for a wall and 1 otherwise, in the same order as Map's
        // rows, z = 0 row first.
        Assert.Equal(string.Concat(Map().SelectMany(row => row.Select(cell => cell == '#' ? "0" : "1"))), string.Concat(cells));
    }
}
