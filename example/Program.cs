// The start program: the part of the engine that is not in stubs/. It loads SampleScene, runs the
// frames, and plays the player's clicks, touches and the ball's collisions from typed commands.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from text lines read on standard input: Main prepares the save folder and the
/// scene, then hands each line to Run until input ends or a line reads quit. Run takes the first
/// word as a command that runs frames, clicks a button, types into a field, presses or releases a
/// pointer, plays a one-frame swipe or a two-frame drag, collides the ball with a named object, or
/// prints the visible texts, the ball or the maze. Every named command reaches its object through
/// Find, which searches the engine's object list by name. Input set for a swipe or drag is cleared
/// again before Run returns.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument, the save folder is "data", relative to the working directory.
        Start(args.Length > 0 ? args[0] : "data");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            // A failing command, such as one missing its name or a number that does not parse,
            // prints its message and the loop goes on.
            try { Run(line, Console.Out); }
            catch (Exception e) { Console.WriteLine(e.Message); }
        }
    }

    // persistentDataPath is the folder given; the scene loads and its first frame runs.
    public static void Start(string folder)
    {
        // CreateDirectory also succeeds when the folder exists, so files saved there by earlier
        // runs are kept.
        Application.persistentDataPath = Directory.CreateDirectory(folder).FullName;
        Time.timeScale = 1;
        SceneManager.scenes["SampleScene"] = SampleScene.Build;
        // LoadScene only marks the scene as pending; the Frame after it builds the scene and then
        // runs that frame on it.
        SceneManager.LoadScene("SampleScene");
        Engine.Frame();
    }

    public static void Run(string line, TextWriter output)
    {
        // The limit of three pieces keeps the rest of the line whole, so "type PlayerName two
        // words" sets the text to "two words".
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                break;
            case "frames":
                // With no count one frame runs; a count of zero or less runs none.
                for (int i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--) Engine.Frame();
                break;
            case "click":
                Button button = Find<Button>(words[1]);
                if (!button.gameObject.activeInHierarchy) output.WriteLine(words[1] + " is not active");
                else if (!button.interactable) output.WriteLine(words[1] + " is not interactable");
                else button.onClick.Invoke();
                break;
            case "type":
                Find<InputField>(words[1]).text = words.Length > 2 ? words[2] : string.Empty;
                break;
            case "press":
                Find<IPointerDownHandler>(words[1]).OnPointerDown(new PointerEventData());
                break;
            case "release":
                Find<IPointerUpHandler>(words[1]).OnPointerUp(new PointerEventData());
                break;
            case "swipe":
                // The touch exists for this one frame only; later frames see no touches.
                Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = Move(words) } };
                Engine.Frame();
                Input.touches = new Touch[0];
                break;
            case "drag":
                // The first frame sees the button held and the mouse moved; the second sees only
                // the release, and each flag is reset after its frame.
                Input.mouseHeld = true;
                Input.mouseMove = Move(words);
                Engine.Frame();
                Input.mouseHeld = false;
                Input.mouseMove = new Vector2(0, 0);
                Input.mouseReleased = true;
                Engine.Frame();
                Input.mouseReleased = false;
                break;
            case "hit":
                Engine.Collide(CreatMaze1.GetInstance().Tps, Find<Transform>(words[1]).gameObject);
                break;
            case "show":
                // Objects are listed in creation order, and a Text counts only if its object is
                // active in the hierarchy and the component is enabled.
                foreach (Text text in Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled))
                {
                    output.WriteLine(text.name + ": " + text.text);
                }
                GameObject ball = CreatMaze1.GetInstance().Tps;
                output.WriteLine("ball: " + ball.transform.position + ", velocity " + ball.GetComponent<Rigidbody>().velocity);
                break;
            case "map":
                Map(output);
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    // The first object of that name with such a component, active or not.
    public static T Find<T>(string name) =>
        Engine.objects.Where(o => o.name == name).Select(o => o.GetComponent<T>()).FirstOrDefault(part => part != null)
        ?? throw new ArgumentException("no " + typeof(T).Name + " named " + name);

    static Vector2 Move(string[] words) => new Vector2(float.Parse(words[1]), float.Parse(words[2]));

    // The maze from above, a character a cell, +z up: # wall, . floor, E the exit, O the ball.
    static void Map(TextWriter output)
    {
        CreatMaze1 game = CreatMaze1.GetInstance();
        int size = game.Size;
        char[,] cells = new char[size, size];
        void Mark(Vector3 at, char mark)
        {
            // A position maps to a cell by (coordinate + size) / offset, rounded; with size 10 and
            // offset 2, x = -10 gives column 0 and x = 8 gives column 9, while x = 10 gives 10 and
            // is left off.
            int column = (int)Math.Round((at.x + size) / game.offset), row = (int)Math.Round((at.z + size) / game.offset);
            if (row >= 0 && row < size && column >= 0 && column < size) cells[row, column] = mark;
        }
        for (int i = 0; i < game.Maze.transform.childCount; i++)
        {
            Transform cell = game.Maze.transform.GetChild(i);
            // Marks are written in order, so an exit or the ball drawn later replaces the wall or
            // floor under it.
            Mark(cell.position, cell.gameObject.tag == "Wall" ? '#' : '.');
        }
        foreach (GameObject exit in Engine.objects.Where(o => o.name == "End(Clone)")) Mark(exit.transform.position, 'E');
        if (game.Tps.activeInHierarchy) Mark(game.Tps.transform.position, 'O');
        // The highest row is printed first, so +z points up; cells never marked show as spaces.
        for (int row = size - 1; row >= 0; row--)
        {
            output.WriteLine(new string(Enumerable.Range(0, size).Select(column => cells[row, column] == '\0' ? ' ' : cells[row, column]).ToArray()));
        }
    }
}
