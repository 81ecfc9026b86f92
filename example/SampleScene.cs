// The scene "SampleScene", built in code as the scripts expect it: its objects, the scripts on them
// and their public fields, and the buttons' calls. No art: a field with no other use gets an empty object.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the scene in one call: Make creates each object, hangs it under a parent and sets its own
/// active flag, and Label and Button add a Text or a Button with its click call on top. The
/// scripts' fields are set right after AddComponent, before the frame that wakes them, so their
/// Awake and Start find them filled in. Buttons wires one button for each method name through Call,
/// which binds by name as the scene is built, so a name with no matching method on its target makes
/// Build throw.
/// </summary>
public static class SampleScene
{
    public static void Build()
    {
        // The prefabs lie under an inactive holder, so they are not part of the running scene.
        GameObject prefabs = Make("Prefabs", null, false);
        CreatMaze1 maze = Make("CreatMaze1").AddComponent<CreatMaze1>();
        maze.Size = 10;
        maze.offset = 2;
        maze.floorPrefab = Make("Floor", prefabs.transform);
        maze.floorPrefab.tag = "Floor";
        maze.wallPrefab = Make("Wall", prefabs.transform);
        maze.wallPrefab.tag = "Wall";
        maze.End = Make("End", prefabs.transform);
        // The prefab itself never runs, since its holder is inactive; a clone made by Instantiate
        // goes to the root with the prefab's own active flag and so runs.
        maze.End.AddComponent<NextGame>();
        maze.Maze = Make("Maze");
        maze.QiangXZ = Make("QiangXZ");
        maze.QiangXF = Make("QiangXF");
        maze.QiangYZ = Make("QiangYZ");
        maze.QiangYF = Make("QiangYF");
        maze.weiqiang = Make("weiqiang");
        maze.MiniMapCamera = Make("MiniMapCamera");
        maze.MiniMapCamera.AddComponent<Camera>();
        maze.Sign = Make("Sign", null, false);
        Make("Arrow", maze.Sign.transform);
        maze.Tsign = Make("Tsign");
        // The ball starts inactive, so its body does not move and the map draws no O until
        // something activates it.
        maze.Tps = Make("Tps", null, false);
        maze.Tps.AddComponent<Rigidbody>();
        maze.StartPanel = Make("StartPanel", null, false);
        Label("StartText", maze.StartPanel.transform);
        maze.SuccessPanel = Make("SuccessPanel", null, false);
        maze.Times = Label("Times");
        maze.Number = Label("Number");

        // Each size button sits two levels below its menu root: child 0 its label, child 1 its best time.
        GameObject menu = Make("NanDu");
        GameObject grid = Make("SizeGrid", menu.transform);
        maze.NanDu = new[] { menu };
        maze.SizeButtons = new GameObject[24];
        for (int i = 0; i < maze.SizeButtons.Length; i++)
        {
            // Sizes run 10, 15 … 125 for the 24 buttons: i = 0 gives "10", i = 23 gives 10 + 5 *
            // 23 = 125.
            string size = (10 + 5 * i).ToString();
            GameObject button = maze.SizeButtons[i] = Make(size, grid.transform);
            // Until something sets it, the click command reports these buttons as not
            // interactable.
            button.AddComponent<Button>().interactable = false;
            Label("Label", button.transform);
            Label("BestTime", button.transform);
            // This third child has the same name as its button, but the button is created first
            // and holds the only Button, so Find<Button> by that name reaches the button.
            Label(size, button.transform).gameObject.AddComponent<SetName>();
            button.AddComponent<GetNumber>();
        }
        Buttons(maze, "StartGame", "Next", "ReFlash", "Chanlage", "ReSetTps", "ReLoad", "RePosition", "Stop", "Continiue", "PrintOut");

        DataManage data = Make("DataManage").AddComponent<DataManage>();
        data.OutPutMessage = Label("OutPutMessage");
        data.PlayerName = Make("PlayerName").AddComponent<InputField>();
        data.PassWorld = Make("PassWorld").AddComponent<InputField>();
        data.LoginPanel = Make("LoginPanel", null, false);
        data.SaveSuccess = Label("SaveSuccess", maze.SuccessPanel.transform).gameObject;
        data.New = Label("New", maze.SuccessPanel.transform, "New").gameObject;
        // Label makes objects active, so New is switched off here to start hidden inside the
        // success panel.
        data.New.SetActive(false);
        Buttons(data, "AddMessage", "SuperUser", "ReadMessage", "ReBulidData");

        Out fall = Make("Out").AddComponent<Out>();
        fall.FailPanel = Make("FailPanel", null, false);
        Label("FailText", fall.FailPanel.transform, "失败");
        fall.MainCamera = Make("MainCamera");
        Buttons(fall, "PlayAgain");

        GameObject controller = maze.Controller = Make("Controller");
        ArrowMove arrows = controller.AddComponent<ArrowMove>();
        AndroidTouch touch = controller.AddComponent<AndroidTouch>();
        DoMove drag = controller.AddComponent<DoMove>();
        // One ball object is shared by the three controller scripts and by each direction button
        // below.
        arrows.Tps = touch.Tps = drag.Tps = maze.Tps;
        touch.speed = Label("speed");
        arrows.aaa = Label("aaa");
        drag.Times = Label("Moves");
        foreach (string direction in new[] { "UP", "Down", "Left", "Right" })
        {
            // Call binds each direction button to the ArrowMove method named exactly after it, so
            // ArrowMove needs methods UP, Down, Left and Right.
            OnButtonPressed hold = Button(direction, Call(arrows, direction)).AddComponent<OnButtonPressed>();
            hold.Tps = maze.Tps;
            // Exactly one of the four flags is true, matching the button's direction.
            hold.Up = direction == "UP";
            hold.Down = direction == "Down";
            hold.Left = direction == "Left";
            hold.Right = direction == "Right";
        }
        Buttons(arrows, "CloseTouch", "OpenTouch");

        TestDestroy destroy = Make("TestDestroy").AddComponent<TestDestroy>();
        for (int i = 1; i <= 3; i++)
        {
            Label("Child" + i, destroy.transform, "Child" + i).gameObject.AddComponent<DestroyMe>();
        }
        Buttons(destroy, "DestroyChild");

        playerPrefs prefs = Make("playerPrefs").AddComponent<playerPrefs>();
        prefs.TestInput = Make("TestInput").AddComponent<InputField>();
        prefs.TestText = Label("TestText");
        Buttons(prefs, "Writename", "Read");

        DataManagetest test = Make("DataManagetest").AddComponent<DataManagetest>();
        test.OutPutMessage = Label("TestOutPutMessage");
        Button("TestAddMessage", test.AddMessage);
        Button("TestReadMessage", test.ReadMessage);
        Button("TestReBulidData", test.ReBulidData);

        TestXml xml = Make("TestXml").AddComponent<TestXml>();
        xml.uiroot = Make("uiroot");
        // These buttons get no listener, so a click on them runs nothing.
        xml.saveBtn = Button("saveBtn", null);
        xml.changeBtn = Button("changeBtn", null);
        xml.readBtn = Button("readBtn", null);
        xml.result = Label("result");
        xml.displayInput = Label("displayInput");
        xml.inputBox = Label("inputBox");
    }

    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        GameObject made = new GameObject(name);
        // A null parent leaves the object at the root, where only its own active flag decides
        // whether it runs.
        made.transform.parent = parent;
        made.SetActive(active);
        return made;
    }

    static Text Label(string name, Transform parent = null, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static GameObject Button(string name, UnityAction click)
    {
        Button button = Make(name).AddComponent<Button>();
        // A null click adds no listener, so the button's onClick stays empty.
        if (click != null) button.onClick.AddListener(click);
        return button.gameObject;
    }

    /// <summary>
    /// CreateDelegate looks the method up by its exact name on the target and throws when no method
    /// there fits UnityAction.
    /// </summary>
    static UnityAction Call(Component target, string method) => (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method);

    // Buttons named after the method of target that they call.
    static void Buttons(Component target, params string[] methods)
    {
        foreach (string method in methods) Button(method, Call(target, method));
    }
}
