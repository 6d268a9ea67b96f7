/*
 * Runs a timed chain-matching round on a width×height grid of cells. After a countdown, a press or
 * touch starts a drag that links adjacent tiles sharing a sprite-name prefix. Releasing with three
 * or more linked scores them, clears them, lets the tiles above fall and refills each column from
 * the top. HLComboCounter, freeze and bomb tiles, and the static skills set feed into scoring and
 * tile generation. When the round timer reaches zero, the score, longest chain and best combo go
 * to resultHandler.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

public abstract class HLGameResultHandler : MonoBehaviour
{
	public abstract void ProcessResult(int score, int maxChain, int maxCombo);
}

public class HLGame: MonoBehaviour
{
	/// <summary>
	/// The combo part of each clear's score is combo squared times this factor.
	/// </summary>
	const float comboScoreFactor = 0.7f;
	
	public int width;
	public int height;
	
	public HLTile[] tilePrefabs;
	/// <summary>
	/// Countdown value: StartGame sets it to 4 and each CountingDown call lowers it, so the label
	/// shows 3, 2, 1 and then START.
	/// </summary>
	public int count = 4;
	
	public float startCount = 2;
	public HLCountingBar countingBar;
	
	public GameObject countingDownFx;
	
	private Dictionary<string, string[]> animations = new Dictionary<string, string[]>();
	
	private HLCell[,] grid;
	
	public GameObject lightGrid;
	public GameObject darkGrid;
	
	/// <summary>
	/// Screen-pixel corner of the grid and the pixel size of one cell, set by CreateGrid;
	/// CheckPosition uses them to turn a pointer position into a cell index.
	/// </summary>
	Vector3 leftDownPoint;
	
	float widthWorld;
	float heightWorld;
	
	/// <summary>
	/// Minimum seconds between freeze tiles; lastFreeze marks the last spawn or the end of freezing
	/// mode.
	/// </summary>
	public float freezeInterval = 15f;
	float lastFreeze;
	
	public float bombInterval = 15f;
	float lastBomb;
	
	/// <summary>
	/// Tiles linked in the current drag, in link order; the last one is currentTile.
	/// </summary>
	List<HLTile> passedTiles = new List<HLTile>();
	
	public HLHighscorePanel highscorePanel;
	
	HLTile currentTile;
	
	/// <summary>
	/// Runs through Invoke once a second and reschedules itself until count reaches zero. It then
	/// shows START and sets started, so Update begins running the timer and reading input.
	/// </summary>
	void CountingDown()
	{
		countingDownLabel.gameObject.SetActive(true);
		PlayCountingDown();
	    count--;
	    if (count <= 0)
	    {
		    countingDownLabel.text = "START";
			started = true;
		    TweenScale ts = countingDownLabel.GetComponent<TweenScale>();
		    ts.ResetToBeginning();
		    ts.PlayForward();
	    }
	    else
	    {
		    countingDownLabel.text = count.ToString();
		    TweenScale ts = countingDownLabel.GetComponent<TweenScale>();
		    ts.ResetToBeginning();
		    ts.PlayForward();
		    Invoke("CountingDown", 1f);
	    }
	}
	
	float currentTime;
	public float maxTime;
	
	public HLResultBox messageBox;
	
	public UILabel countingDownLabel;
	
	bool started;
	
	public static HLGame Instance { get; private set; }
	
	/// <summary>
	/// Resets per-round stats and the timer, then schedules the countdown; input is ignored until
	/// started is set.
	/// </summary>
	public void StartGame()
	{
		maxCombo = 0;
		maxChain = 0;
		started = false;
		count = 4;
		currentTime = maxTime;
		Invoke("CountingDown", startCount);
	}
	
	public void RestartGame()
	{
		foreach (var tile in passedTiles)
		{
			DeleteTick(tile);
		}
		passedTiles.Clear();
		foreach (var cell in grid)
		{
			Destroy(cell.onCellTile.gameObject);
			cell.onCellTile = null;
		}
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				GenerateTile(grid[i, j]);
			}
		}
		StartGame();
	}
	
	/// <summary>
	/// CreateGrid must run before the tile loop because GenerateTile writes into grid cells;
	/// HLComboCounter.Update reads ComboDeltaTime through Instance.
	/// </summary>
	void Awake()
	{
		HLCurtain.Open();
		
		CreateGrid();
		for (int i = 0; i < tilePrefabs.Length; i++)
		{
			animations[tilePrefabs[i].name] = tilePrefabs[i].GetComponent<HLSpriteAnimation>().frames;
		}
		
		Instance = this;
		currentTime = maxTime;
		
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				GenerateTile(grid[i, j]);
			}
		}
		
		StartGame();
	}
	
	public float ComboDeltaTime
	{
		get
		{
			return Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Lays out a checkerboard of cells centred on this object, HLCell.SIZE apart: with width 6,
	/// column 0 sits at -250 and column 5 at 250. The cell pitch in screen pixels is then measured
	/// from cells [1,0] and [0,1], so the grid needs at least two columns and two rows.
	/// </summary>
	void CreateGrid()
	{
		grid = new HLCell[width, height];
		for (int i = 0; i < grid.GetLength(0); i++)
		{
			for (int j = 0; j < grid.GetLength(1); j++)
			{
				GameObject cellObj = Instantiate((i + j) % 2 == 0 ? darkGrid : lightGrid) as GameObject;
				cellObj.name = string.Format("{0},{1}", i, j);
				HLCell c = cellObj.GetComponent<HLCell>();
				cellObj.transform.parent = transform;
				cellObj.transform.localScale = new Vector3(1, 1, 1);
				float x = (-width / 2f + i + 0.5f) * HLCell.SIZE;
				float y = (-height / 2f + j + 0.5f) * HLCell.SIZE;
				cellObj.transform.localPosition = new Vector3(x, y, 0f);
				grid[i, j] = c;
				c.x = i;
				c.y = j;
			}
		}
		Vector3 worldLeftDown = UICamera.mainCamera.WorldToScreenPoint(grid[0, 0].transform.position);
		Vector3 worldRightDown = UICamera.mainCamera.WorldToScreenPoint(grid[1, 0].transform.position);
		Vector3 worldLeftUp = UICamera.mainCamera.WorldToScreenPoint(grid[0, 1].transform.position);
		
		widthWorld = worldRightDown.x - worldLeftDown.x;
		heightWorld = worldLeftUp.y - worldLeftDown.y;
		// Centre of cell [0,0] minus half a cell gives the grid's lower-left screen corner.
		leftDownPoint = worldLeftDown - new Vector3(widthWorld / 2, heightWorld / 2);
	}
	
	HLTile GenerateTile(HLCell cell)
	{
		var prefab = tilePrefabs[Random.Range(0, tilePrefabs.Length)];

		var newTile = (Instantiate(prefab.gameObject) as GameObject).GetComponent<HLTile>();
		
		// A freeze tile needs the interval elapsed, combo above 3, no live freeze tile, the "time"
		// skill, and a roll over 3 in [0, 1.3^combo). At combo 4 the range tops out at 2.856, so
		// the roll cannot pass; at combo 5 it passes about 19% of the time.
		if (Time.time - lastFreeze > freezeInterval)
		{
			if (combo.CurrentCombo > 3)
			{
				// A destroyed tile tests false through Unity's object check, so a cleared special
				// tile frees its slot.
				if (!specialTiles.ContainsKey(HLTile.TileType.Freeze) ||
					!specialTiles[HLTile.TileType.Freeze])
				{
					if (skills.Contains("time") &&
						Random.Range(0f, Mathf.Pow(1.3f, combo.CurrentCombo)) > 3)
					{
						lastFreeze = Time.time;
						newTile.type = HLTile.TileType.Freeze;
						specialTiles[HLTile.TileType.Freeze] = newTile;
					}
				}
			}
		}
		
		// A bomb needs the "blade" skill and a roll over 3 in [0, 1.2^lastChain). Chains of up to
		// 6 tiles give at most 2.986 and never pass; a 7-tile chain passes about 16% of the time.
		// A tile already made a freeze tile is never also a bomb.
		if (newTile.type == HLTile.TileType.Normal && Time.time - lastBomb > bombInterval)
		{
			if (!specialTiles.ContainsKey(HLTile.TileType.Bomb) ||
				!specialTiles[HLTile.TileType.Bomb])
			{
				if (skills.Contains("blade") &&
					Random.Range(0f, Mathf.Pow(1.2f, lastChain)) > 3)
				{
					lastBomb = Time.time;
					newTile.type = HLTile.TileType.Bomb;
					specialTiles[HLTile.TileType.Bomb] = newTile;
				}
			}
		}
			
		cell.onCellTile = newTile;
		newTile.RefreshIcons();
		newTile.MoveTo(cell);
		return newTile;
	}
	
	/// <summary>
	/// Skill names that enable special tiles: "time" for freeze and "blade" for bomb. Being static,
	/// the set outlives this component.
	/// </summary>
	public static HashSet<string> skills = new HashSet<string>();
	
	enum ControllerState
	{
		Ready,
		Selecting,
	}
	
	ControllerState CurrentState { get; set; }
	
	/// <summary>
	/// Tiles that have already refreshed the combo timer in this selection, so backtracking over a
	/// tile does not refresh it again; cleared just before a selection is scored.
	/// </summary>
	HashSet<HLTile> tileRecord = new HashSet<HLTile>();
	
	void EnterFreezingMode()
	{
		freezingMode = true;
		freezingTag.SetActive(true);
		lastFreeze = Time.time;
	}
	
	/// <summary>
	/// Restarting lastFreeze delays the next freeze tile by a full interval.
	/// </summary>
	void ExitFreezingMode()
	{
		freezingMode = false;
		freezingTag.SetActive(false);
		lastFreeze = Time.time;
	}
	
	bool freezingMode;
	public GameObject freezingTag;
	
	public HLPauseMenu pauseMenu;
	
	public HLGameResultHandler resultHandler;
	
	Vector3 lastMousePosition;
	
	// Update is called once per frame
	void Update ()
	{
		if (currentTime <= 0f || pauseMenu.gameObject.activeInHierarchy)
		{
			return;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (passedTiles.Count > 0)
			{
				for (int i = passedTiles.Count - 1; i >= 0; i--)
				{
					DeleteTick(passedTiles[i]);
					passedTiles.RemoveAt(i);
				}
			}
			EndPicking();
			pauseMenu.Show();
			return;
		}
		
		if (!started)
			return;
		
		currentTime -= Time.deltaTime;
		countingBar.RefreshState(maxTime, currentTime);
		if (currentTime <= 0f)
		{
			ProcessResult();
			return;
		}
		switch (CurrentState)
		{
		case ControllerState.Ready:
			if (Input.GetMouseButtonDown(0) || Input.touchCount > 0)
			{
				CurrentState = ControllerState.Selecting;
				// The first touch takes priority over the mouse; z is zeroed so later distances
				// use only screen x and y.
				lastMousePosition = Input.touchCount > 0 ? Input.touches[0].position : (Vector2)Input.mousePosition;
				lastMousePosition.z = 0f;
				CheckPosition(lastMousePosition);
			}
			break;
		case ControllerState.Selecting:
			PickTiles();
			break;
		}
	}
	
	public GameObject soundFx;
	void PlayCountingDown()
	{
		var gameObj = Instantiate(countingDownFx) as GameObject;
		Destroy(gameObj, 0.5f);
	}
	
	public HLComboCounter combo;
	public HLChainCounter chain;
	int lastChain;
	
	void ProcessResult()
	{
		resultHandler.ProcessResult((int)Score, maxChain, maxCombo);
	}
	
	/// <summary>
	/// While held, each new pointer position is checked against the grid. A jump of over 6% of
	/// screen height (about 65 px on a 1080 px screen) also checks the midpoint, so a fast drag is
	/// less likely to skip a cell. Release ends the selection.
	/// </summary>
	void PickTiles()
	{
		if (Input.GetMouseButton(0) || Input.touchCount > 0)
		{
			Vector3 currentPosition;
			if (Input.touchCount > 0)
			{
				var touch = Input.touches[0];
				currentPosition = touch.position;
			}
			else
			{
				currentPosition = Input.mousePosition;
			}
			currentPosition.z = 0f;
			if (currentPosition - lastMousePosition != Vector3.zero)
			{
				if (Vector3.Distance(lastMousePosition, currentPosition) > 0.06f * Screen.height)
				{
					CheckPosition((lastMousePosition + currentPosition) / 2);
				}
				lastMousePosition = currentPosition;
				CheckPosition(currentPosition);
			}
		}
		else
		{
			EndPicking();
		}
	}
	
	/// <summary>
	/// Maps a screen point to a cell: with leftDownPoint.x 100 and a cell width of 80, x 275 gives
	/// floor(175 / 80) = 2. Points off the grid are ignored.
	/// </summary>
	void CheckPosition(Vector3 currentPosition)
	{
		int x = Mathf.FloorToInt((currentPosition.x - leftDownPoint.x) / widthWorld);
		int y = Mathf.FloorToInt((currentPosition.y - leftDownPoint.y) / heightWorld);
		if (x > -1 && x < grid.GetLength(0) && y > -1 && y < grid.GetLength(1))
		{
			var picked = grid[x, y].onCellTile;
			CheckForTile(picked);
		}
	}
	
	/// <summary>
	/// Distance is the larger of the column and row gaps, so diagonal neighbours count as adjacent.
	/// Moving onto a tile already in the chain cuts the chain back to it, and an adjacent new tile
	/// is offered for linking. The same tile or a distant one is ignored; with no current tile, the
	/// picked tile starts the chain.
	/// </summary>
	public void CheckForTile(HLTile tile)
	{
		if (currentTile)
		{
			int distance = Mathf.Max(
				Mathf.Abs(tile.onCell.x - currentTile.onCell.x),
				Mathf.Abs(tile.onCell.y - currentTile.onCell.y));
			
			if (distance != 0 &&
				passedTiles.Contains(tile))
			{
				MoveBackTo(tile);
				currentTile = passedTiles[passedTiles.Count - 1];
			}
			else if (distance == 1)
			{
				JustPassedTile(tile);
			}
		}
		else
		{
			JustPassedTile(tile);
		}
	}
	
	Dictionary<HLTile, HLTickAndLine> ticks = new Dictionary<HLTile, HLTickAndLine>();
	
	void DeleteTick(HLTile tile)
	{
		if (ticks.ContainsKey(tile))
		{
			ticks[tile].DestroyTick();
		}
	}
	
	/// <summary>
	/// Keeps tile and every tile before it: chain A, B, C, D moved back to B becomes A, B.
	/// </summary>
	void MoveBackTo(HLTile tile)
	{
		int index = passedTiles.IndexOf(tile);
		for (int i = passedTiles.Count - 1; i > index; i--)
		{
			DeleteTick(passedTiles[i]);
			passedTiles.RemoveAt(i);
		}
	}
	
	public HLTickAndLine tickPrefab;
	
	/// <summary>
	/// Markers are removed first, and a chain of three or more is scored and cleared. passedTiles
	/// is emptied only afterwards because DeleteSelectedTiles reads it.
	/// </summary>
	void EndPicking()
	{	
		currentTile = null;
		foreach (var tile in passedTiles)
		{
			DeleteTick(tile);
		}
		ticks.Clear();
		if (passedTiles.Count > 2)
		{
			tileRecord.Clear();
			DeleteSelectedTiles();		
		}
		passedTiles.Clear();
		CurrentState = ControllerState.Ready;
	}
	
	/// <summary>
	/// Score is kept as its string form and parsed back on each read.
	/// </summary>
	string scoreString = "0";
	public float Score
	{
		get
		{
			return float.Parse(scoreString);
		}
		set
		{
			scoreString = value.ToString();
		}
	}
	
	public HLScoreBoard scoreBoard;
	
	/// <summary>
	/// Special tiles run first, so a bomb's extra tiles join passedTiles before scoring, the chain
	/// display and clearing. Iterating a copy lets ProcessSpecialTile add to passedTiles meanwhile.
	/// lastChain is taken before bombs add tiles.
	/// </summary>
	void DeleteSelectedTiles()
	{
		if (currentTime <= 0f)
			return;
		if (freezingMode)
		{
			ExitFreezingMode();
		}
		lastChain = passedTiles.Count;
		var sound = Instantiate(soundFx) as GameObject;
		Destroy(sound, 1f);
		combo.NewAttack();
		
		var tilesToDelete = passedTiles.ToArray();
		foreach (var tile in tilesToDelete)
		{
			if (tile.type != HLTile.TileType.Normal)
			{
				ProcessSpecialTile(tile);
			}
		}
		
		if (passedTiles.Count > 5)
		{
			chain.ShowChain(passedTiles.Count, passedTiles[passedTiles.Count - 1].transform.position);
		}
			
		CalculateScore();
		
		scoreBoard.targetScore = Score;
		
		foreach (var tile in passedTiles)
		{
			tile.Cleared();
		}
		// In each column, every empty cell pulls down the nearest tile above it. Each cell still
		// empty then gets a new tile that drops in from above the top cell.
		for (int i = 0; i < grid.GetLength(0); i++)
		{	
			for (int j = 0; j < grid.GetLength(1); j++)
			{
				// The Unity object test also treats a destroyed tile as empty.
				if (grid[i, j].onCellTile == null || !grid[i, j].onCellTile)
				{
					for (int k = j + 1; k < grid.GetLength(1); k++)
					{
						if (grid[i, k].onCellTile != null && grid[i, k].onCellTile)
						{
							grid[i, k].onCellTile.MoveTo(grid[i, j]);
							break;
						}
					}
				}
			}
			int generatedNumber = 0;
			for (int j = 0; j < grid.GetLength(1); j++)
			{
				if (grid[i, j].onCellTile == null || !grid[i, j].onCellTile)
				{
					generatedNumber++;
					HLTile newTile = GenerateTile(grid[i, j]);
					// With two empty cells, the lower new tile starts one cell above the top cell
					// and the upper one two cells above, so they fall in order.
					Vector3 start = grid[i, grid.GetLength(1) - 1].transform.position + this.transform.TransformVector(generatedNumber * HLCell.SIZE * Vector3.up);
					newTile.PlayMoveAnimation(start, newTile.transform.position);
				}
			}
		}
	}
	
	int maxCombo;
	int maxChain;
	
	public int MaxCombo { get { return maxCombo; } }
	public int MaxChain { get { return maxChain; } }
	
	/// <summary>
	/// Chain score is n × 1.4^(n−3) × (1 + combo/5), plus combo² × 0.7; NewAttack has already
	/// counted this clear. Three tiles at combo 1 give 3 × 1 × 1.2 + 0.7 = 4.3, and five tiles at
	/// combo 2 give 5 × 1.96 × 1.4 + 2.8 = 16.52.
	/// </summary>
	void CalculateScore()
	{
		maxCombo = Mathf.Max(maxCombo, combo.CurrentCombo);
		maxChain = Mathf.Max(passedTiles.Count, maxChain);
		float chainScore = passedTiles.Count * Mathf.Pow(1.4f, passedTiles.Count - 3);
		chainScore *= (1 + combo.CurrentCombo / 5.0f);
		float comboScore = combo.CurrentCombo * combo.CurrentCombo * comboScoreFactor;
		float singleTurnScore = chainScore + comboScore;
		this.Score += singleTurnScore;
	}
	
	public Camera effectCamera;
	
	public Camera EffectCamera { get { return effectCamera; } }
	
	Transform thisTransform;
	/// <summary>
	/// Caches base.transform on first use; code here that reads transform gets the cached value.
	/// </summary>
	public new Transform transform
	{
		get
		{
			if (!thisTransform)
				thisTransform = base.transform;
			return thisTransform;
		}
	}
	
	/// <summary>
	/// Links tile only if it starts the chain or its sprite name matches the current tile's up to
	/// the first '-'. A newly seen tile other than the chain's first refreshes the combo timer. A
	/// marker is placed at the tile's parent position and joined to the previous tile's marker.
	/// </summary>
	void JustPassedTile(HLTile tile)
	{
		if (currentTile == null || tile.GetComponent<UISprite>().spriteName.Split('-')[0] == currentTile.GetComponent<UISprite>().spriteName.Split('-')[0])
		{
			if (!tileRecord.Contains(tile))
			{
				if (passedTiles.Count > 0)
				    combo.ResetComboLast();
				tileRecord.Add(tile);
			}
			GameObject tick = Instantiate(tickPrefab.gameObject) as GameObject;
			tick.transform.parent = transform;
			tick.transform.localScale = new Vector3(1f, 1f, 1f);
			tick.transform.localPosition = tile.transform.parent.localPosition;
			ticks[tile] = tick.GetComponent<HLTickAndLine>();
			tile.RotateStart();
			
			if (currentTile != null)
			{
				ticks[currentTile].ConnectTo(ticks[tile]);
			}
			
			currentTile = tile;
			passedTiles.Add(tile);
		}
	}
	
	
	/// <summary>
	/// Latest freeze and bomb tile spawned; GenerateTile spawns another of a type only when that
	/// entry is missing or destroyed.
	/// </summary>
	Dictionary<HLTile.TileType, HLTile> specialTiles = new Dictionary<HLTile.TileType, HLTile>();
	/// <summary>
	/// A freeze tile adds 5 seconds to the round. A bomb adds to the chain every tile in the scene
	/// whose sprite name equals its own exactly, not just by prefix.
	/// </summary>
	void ProcessSpecialTile(HLTile tile)
	{
		switch (tile.type)
		{
		case HLTile.TileType.Freeze:
			currentTime += 5f;
			break;
		case HLTile.TileType.Bomb:
			{
				lastBomb = Time.time;
				var sprite = tile.GetComponent<UISprite>().spriteName;
				HLTile[] allTiles = FindObjectsOfType<HLTile>();
				foreach (var singleTile in allTiles)
				{
					if (!passedTiles.Contains(singleTile) && sprite == singleTile.GetComponent<UISprite>().spriteName)
					{
						passedTiles.Add(singleTile);
					}
				}
			}
			break;
		}
	}
}
