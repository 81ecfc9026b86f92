/*
 * Grows a maze by one carving step per frame using a randomized depth-first search on a
 * Size-by-Size grid, then places Tps at a corner and the End goal, and starts a run timer.
 * Chanlage, Next and ReFlash reset the maze through InitTerrain and set start, after which Update
 * calls QueryRoad every frame. QueryRoad carves, pushes or pops the _moves stack, and redraws
 * through DrawTerrain, which keeps one floor or wall object per cell in _map. SetSize fills the
 * size buttons from an XML file in persistent storage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Xml;
public class CreatMaze1 : MonoBehaviour {
	private static CreatMaze1 instance;
	public int Size = 10;
	int row = 35;
	int column = 35;
	private Vector3 originPoint;
	public float offset;
	/// <summary>
	/// Stack of carved cells whose top is the current cell; popping it backtracks the search.
	/// </summary>
	private List<Vector2> _moves = new List<Vector2>();
	/// <summary>
	/// Set to false after the first floor tile and not reset by InitTerrain, so later mazes send
	/// every floor cell through the other branch of DrawTerrain.
	/// </summary>
	bool isFirstFloor = true;
	[Header("地图组件")]
	public GameObject floorPrefab;
	public GameObject wallPrefab;
	public GameObject Maze;
	int[,] _maze; //0表示墙，1表示地板
	GameObject[,] _map;
	/// <summary>
	/// Grid indices of the cell being carved; (-1,-1) marks a finished maze and stops Update from
	/// carving.
	/// </summary>
	Vector2 _currentPoint;
	private float MaxX;
	private float MaxZ;
	XmlDocument doc;
	XmlNodeList nodelist;
	WWW www;
	public GameObject[] NanDu;
	private string wwwpath;
	private string path;
	public GameObject Sign;
	public GameObject QiangXZ;//墙
	public GameObject QiangXF;//墙
	public GameObject QiangYZ;//墙
	public GameObject QiangYF;//墙
	public GameObject weiqiang;//栅栏
	public GameObject Tps;
	public GameObject Tsign;
	public bool signIsShowed;
	public GameObject MiniMapCamera;
	public GameObject End;
	public GameObject Controller;
	public GameObject StartPanel;
	public GameObject SuccessPanel;
	public Text Times;
	private float time;
	public Text Number;
	GameObject end;
	Vector3 endPoint;
	Vector3 startPoint;
	int m, n;
	bool isEndFloor;
	public bool start;
	public bool StartTime;
	public string UserName;
	public GameObject[] SizeButtons;
	public static CreatMaze1 GetInstance()
	{
		return instance;
	}
	void Awake()
	{
		path= Application.persistentDataPath + "/userData.xml";
		wwwpath =  "file://" + path;
		row = column = Size;
		// Unity's == null is true for a destroyed object, so after ReLoad the new scene's
		// component takes over the instance.
		if(instance == null)
		{
			instance = this;
		}
	}
	// Use this for initialization
	void Start () {
	}


	public void InitTerrain()
	{
		MaxX = 0;
		MaxZ = 0;
		time = 0;
		Times.text = string.Empty;
		// The boundary walls span 2*Size+2. For example, Size 10 gives walls of length 22 at x 10
		// and -12 and at z 10 and -12.
		QiangXZ.transform.localScale = QiangXF.transform.localScale = new Vector3(3f, 2f, 2 * Size + 2);
		QiangYZ.transform.localScale = QiangYF.transform.localScale = new Vector3(3f, 2f, Size * 2 + 2);
		QiangXZ.transform.position = new Vector3(Size, 1, 0);
		QiangXF.transform.position = new Vector3(-Size - 2, 1, 0);
		QiangYZ.transform.position = new Vector3(0, 1, Size);
		QiangYF.transform.position = new Vector3(0, 1, -Size - 2);
		Destroy(end);
		Tps.SetActive(false);
		StartPanel.SetActive(true);
		StartPanel.transform.GetChild(0).GetComponent<Text>().text = "地图生成中，请稍后。。。";
		Tps.transform.position = new Vector3(1, 1, 1);
		Number.text = "当前难度等级：   " + Size.ToString();
		// Cell (i, j) is drawn at originPoint + (j*offset, 0, i*offset). For example, Size 10,
		// offset 2 and cell (3,5) land at (0, 0, -4).
		originPoint = new Vector3(-Size, 0, -Size);
		MiniMapCamera.GetComponent<Camera>().orthographicSize = Size + 2;
		weiqiang.transform.localScale = new Vector3(2.2f * Size, 0.05f, 2.2f* Size);
		MiniMapCamera.transform.position = new Vector3(0, 20, 0);
		row = column = Size;
		_maze = new int[row, column];
		_map = new GameObject[row, column];
		// Carving restarts from cell (0,0) with an empty stack; generation runs only once the
		// caller sets start.
		_currentPoint = new Vector2(0, 0);
		_moves = new List<Vector2>();
		// Destroy is deferred to the end of the frame, so childCount stays fixed and every index
		// stays valid during this loop.
		for(int i = 0; i < Maze.transform.childCount; i++)
		{
			if (Maze.transform.GetChild(i) != null)
			{
				Destroy(Maze.transform.GetChild(i).gameObject);
			}
		}
	}

	void DoUpdate()
	{
		Sign.transform.position = new Vector3(Tps.transform.position.x, Sign.transform.position.y, Tps.transform.position.z);
		if (_currentPoint != new Vector2(-1, -1) && start)
		{
			QueryRoad((int)_currentPoint.x, (int)_currentPoint.y);
		}
		if(StartTime == true)
		{
			Tps.transform.position = new Vector3(Tps.transform.position.x, 0.805f, Tps.transform.position.z);
			time = time + Time.deltaTime;
			Times.text = System.Math.Round(time,3).ToString();
		}
	}

	void Update()
	{
		Sign.transform.position = new Vector3(Tps.transform.position.x, Sign.transform.position.y, Tps.transform.position.z);
		// Performs one carve or backtrack per frame while start is set, so the maze grows visibly
		// over many frames.
		if (_currentPoint != new Vector2(-1, -1) && start)
		{
			QueryRoad((int)_currentPoint.x, (int)_currentPoint.y);
		}
		if (StartTime == true)
		{
			// Pins the height of Tps while the timer runs.
			Tps.transform.position = new Vector3(Tps.transform.position.x, 0.805f, Tps.transform.position.z);
			time = time + Time.deltaTime;
			Times.text = System.Math.Round(time, 3).ToString();
		}
	}

	/// <summary>
	/// 查看当前点p可行走的方向
	/// </summary>
	/// <param name="x">x.</param>
	/// <param name="y">The y coordinate.</param>
	void QueryRoad(int x, int y)
	{
		// Cells sit two indices apart, with the odd index between them as the passage. For
		// example, Size 10 uses cells 0, 2, 4, 6 and 8, and row and column 9 stay wall.
		string way = string.Empty;
		if (x - 2 >= 0 && _maze[x - 2, y] == 0) way += "N";
		if (y - 2 >= 0 && _maze[x, y - 2] == 0) way += "W";
		if (x + 2 < row && _maze[x + 2, y] == 0) way += "S";
		if (y + 2 < column && _maze[x, y + 2] == 0) way += "E";
		// When no wall cell lies two steps away, the current cell is dropped and the search
		// resumes at the cell below it; an empty stack means the maze is done.
		if (way == string.Empty)
		{
			_moves.RemoveAt(_moves.Count - 1);
			if (_moves.Count == 0)
			{
				// Finishing: a final redraw, Tps at the originPoint corner, End at the largest
				// floor coordinates, the timer started, the panel hidden after 0.5 s, and the
				// sentinel set so carving stops.
				DrawTerrain();
				Tps.transform.position = new Vector3(-Size, 1, -Size);
				Tps.SetActive(true);
				end = Instantiate(End, new Vector3(MaxX, 0, MaxZ), Quaternion.identity);
				StartPanel.transform.GetChild(0).GetComponent<Text>().text = "地图生成成功";
				StartTime = true;
				Invoke("DisappearPanel", 0.5f);
				_currentPoint = new Vector2(-1f, -1f);
			}
			else
			{
				_currentPoint = _moves[_moves.Count - 1];
			}
		}
		else
		{
			// Random.Range with ints excludes the upper bound, so way "NSE" picks index 0, 1 or 2,
			// each equally likely.
			int random = Random.Range(0, way.Length);
			switch (way[random])
			{
				case 'E':
					{
						_maze[x, y + 1] = 1;
						y += 2;
						break;
					}
				case 'S':
					{
						_maze[x + 1, y] = 1;
						x += 2;
						break;
					}
				case 'W':
					{
						_maze[x, y - 1] = 1;
						y -= 2;
						break;
					}
				case 'N':
					{
						_maze[x - 1, y] = 1;
						x -= 2;
						break;
					}
			}
			// The target cell becomes floor and is pushed, making it the top of the stack for the
			// next frame.
			_maze[x, y] = 1;
			_moves.Add(new Vector2(x, y));
			_currentPoint = new Vector2(x, y);
			DrawTerrain();
		}
	}

	/// <summary>
	/// Scans the whole grid on each call but instantiates only where a cell's object is missing or
	/// carries the other tag. The break inside a tag check leaves the switch, which keeps the
	/// existing object.
	/// </summary>
	void DrawTerrain()
	{
		for (int i = 0; i < row; i++)
		{
			for (int j = 0; j < column; j++)
			{
				switch (_maze[i, j])
				{
					case 1:
						{
							if (_map[i, j] != null)
							{
								if (_map[i, j].tag == "Floor")
								{
									break;
								}
								else if (_map[i, j].tag == "Wall")
								{
									Destroy(_map[i, j]);
									_map[i, j] = null;
								}
							}
							if (isFirstFloor)
							{
								_map[i, j] = Instantiate(floorPrefab, originPoint + new Vector3(j * offset, 0, i * offset), Quaternion.identity);
								_map[i, j].transform.parent = Maze.transform;
								startPoint = new Vector3(Tps.transform.position.x, Tps.transform.position.y + 3, Tps.transform.position.z);
								isFirstFloor = false;
							}
							else
							{
								_map[i, j] = Instantiate(floorPrefab, originPoint + new Vector3(j * offset, 0, i * offset), Quaternion.identity);
								_map[i, j].transform.parent = Maze.transform;
								m = i;
								n = j;
								// MaxX and MaxZ start at 0 in InitTerrain, so End is never placed
								// below 0 on either axis, even when every floor lies at negative
								// coordinates.
								MaxX = MaxX > _map[i, j].transform.position.x ? MaxX : _map[i, j].transform.position.x;
								MaxZ = MaxZ > _map[i, j].transform.position.z ? MaxZ : _map[i, j].transform.position.z;
								int ci = Random.Range(3, 6);
							}
							break;
						}
					case 0:
						{
							if (_map[i, j] != null)
							{
								if (_map[i, j].tag == "Wall")
								{
									break;
								}
								else if (_map[i, j].tag == "Floor")
								{
									Destroy(_map[i, j]);
									_map[i, j] = null;
								}
							}
							_map[i, j] = Instantiate(wallPrefab, originPoint + new Vector3(j * offset, 0, i * offset), Quaternion.identity);
							_map[i, j].transform.parent = Maze.transform;
							break;
						}
				}
			}
		}
	}

	public void StartGame()
	{
		InitTerrain();
	}

	public void PrintOut()
	{
		for (int i = 0; i < row; i++)
		{
			for (int n = 0; n < column; n++)
			{
				print(_maze[i, n]);
			}
		}
	}

	private void DisappearPanel()
	{
		StartPanel.SetActive(false);
	}

	public void Success()
	{

		SuccessPanel.SetActive(true);
		DataManage.GetInstance().SaveSuccess.GetComponent<Text>().text = "通关成功";
		// Stores the displayed time string against the current Size.
		DataManage.GetInstance().AddTime(Size, Times.text);
	}
	// 下一关
	public void Next()
	{
		// CancelInvoke stops the repeating DoSign and any pending DisappearPanel before the
		// rebuild; each Next grows the grid by 5.
		CancelInvoke();
		Sign.transform.GetChild(0).transform.localScale = new Vector3(0, 0, 0);
		Tsign.SetActive(false);
		signIsShowed = false;
		Size = Size + 5;
		start = true;
		InitTerrain();
		StartTime = false;
	}

	public void SetSizeButton()
	{
		StartCoroutine(SetSize());
	}
	IEnumerator SetSize()
	{
		www = new WWW(wwwpath);

		if (www.error != null)
		{
			print("路径：  " + wwwpath);
			print("出错");
			yield break;
		}
		// Waits for the file to load; the XmlDocument then reads the same file URI and saves back
		// to the plain path.
		yield return www;
		doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.Load(wwwpath);
		// Expects a users root whose elements carry a name attribute plus one size attribute per
		// button name.
		nodelist = doc.SelectSingleNode("users").ChildNodes;
		foreach (XmlNode node in nodelist)
		{
			XmlElement nodeElement = (XmlElement)node;
			if (nodeElement.GetAttribute("name") == UserName)
			{
				// Buttons are enabled in order up to and including the first whose saved value is
				// "0", where the loop stops. For example, values 12.3, 0, 0 label the first
				// button, enable the second and leave the third unchanged.
				for (int n = 0; n < SizeButtons.Length; n++)
				{
					if (nodeElement.GetAttribute("size" + SizeButtons[n].name) != "0")
					{
						SizeButtons[n].GetComponent<Button>().interactable = true;
						SizeButtons[n].transform.GetChild(1).GetComponent<Text>().text = nodeElement.GetAttribute("size" + SizeButtons[n].name);
					}
					else
					{
						SizeButtons[n].GetComponent<Button>().interactable = true;
						break;
					}
				}
			}
		}
		doc.Save(path);
	}


	//暂停按钮
	public void Stop()
	{
		// Time.deltaTime becomes 0, so the run timer in Update stops advancing.
		Time.timeScale = 0;
	}
	//继续游戏按钮
	public void Continiue()
	{
		Time.timeScale = 1;
	}

	public void Chanlage()
	{
		UserName = "LocalPlayer";
		foreach (GameObject item in NanDu)
		{
			item.SetActive(false);
		}
		Size = 10;
		start = true;
		InitTerrain();
		StartTime = false;
	}
	public void ReSetTps()
	{
		Tps.transform.position = new Vector3(-Size, 1, -Size);
	}
	//重新开始游戏按钮
	public void ReLoad()
	{
		Time.timeScale = 1;
		SceneManager.LoadScene("SampleScene");
	}
	//刷新地图按钮
	public void ReFlash()
	{
		CancelInvoke();
		Sign.transform.GetChild(0).transform.localScale = new Vector3(0, 0, 0);
		Tsign.SetActive(false);
		signIsShowed = false;
		start = true;
		InitTerrain();
		StartTime = false;
	}
	public void RePosition()
	{
		if (!signIsShowed)
		{
			Sign.SetActive(true);
			// A 1.0 s grow tween restarts from scale 0 every 1.1 s, which gives a repeating pulse.
			InvokeRepeating("DoSign", 0f, 1.1f);
			signIsShowed = true;
		}
		else
		{
			// CancelInvoke also cancels any pending DisappearPanel on this component.
			CancelInvoke();
			Sign.transform.GetChild(0).transform.localScale = new Vector3(0, 0, 0);
			Sign.SetActive(false);
			signIsShowed = false;
		}
	}
	void DoSign()
	{
		Sign.transform.GetChild(0).localScale = new Vector3(0, 0, 0);
		// Size / 10 is integer division, so Size 10 and 15 both scale to 2 and Size 20 scales to
		// 4.
		Sign.transform.GetChild(0).DOScale(new Vector3(Size / 10 * 2, Size / 10 * 2, Size / 10 * 2), 1.0f).SetEase(Ease.Linear);
	}
}
