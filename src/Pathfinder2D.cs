using UnityEngine;
using System.Collections;
using System.Collections.Generic;	//Library for List

public class Pathfinder2D : MonoBehaviour {
	
	private static Pathfinder2D instance;
	public static Pathfinder2D Instance
	{
		get {return instance;}
		private set {}
	}
	#region Fields

	public float Tilesize = 0.5f;
	public bool MoveDiagonal = true;

	//2D arrays to hold all the nodes
	public Node[,] map;
	public Node[,] map2;
	public Node[,] map4;			//monster pathfinder
	public Node[,] walkable;
	public Node[,] playerWalkable;
	//arrays to hold all open and closed nodes
	Node[] openList;
	Node[] closedList;
	Node startNode;
	Node endNode;
	Node currentNode;
	public int HeuristicAggression;
	List<NodeSearch> sortedOpenList = new List<NodeSearch>();
	public bool DrawmapInEditor;		//just for debug purposes
	public Vector2 updateStart;
	public Vector2 updateEnd;
	#endregion

	void Awake()
	{
		// Start reads Instance, so it must be set here in Awake before any Start runs.
		Pathfinder2D.instance = this;
	}

	void Start()
	{
		//instantiate all maps
		map = new Node [LevelCreator._level_x_size,LevelCreator._level_y_size];
		map2 = new Node [LevelCreator._level_x_size,LevelCreator._level_y_size];
		map4 = new Node [LevelCreator._level_x_size,LevelCreator._level_y_size];
		walkable = new Node [LevelCreator._level_x_size,LevelCreator._level_y_size];
		playerWalkable = new Node [LevelCreator._level_x_size,LevelCreator._level_y_size];
		// Start beyond end is the empty dirty rectangle: UpdateMap's loops run zero times until
		// DynUpdateMarker widens it.
		updateStart = new Vector2(LevelCreator._level_x_size, LevelCreator._level_y_size);
		updateEnd = new Vector2(0,0);

		//create walkable maps first to determine player can get trough levels, increases level load time
		//if no path found dont create monster pathfinding maps
		Instance.CreateWalkMap();
		// Player map: a cell is walkable only if its whole 3x3 neighbourhood is free of pits and
		// inside the grid.
		Instance.PopulateWalkableMapRadius(1,Instance.playerWalkable);
		List<Vector3> tempPath = new List<Vector3>();
		// Level positions are in tiles; the /2f assumes Tilesize 0.5, and y is negated because
		// rows run downward, e.g. tile (10,6) becomes (5,-3). FindPath allocates its own lists, so
		// nothing else is set up first.
		Instance.FindPath(new Vector3(LevelCreator.instance._player1StartPosX/2f,-LevelCreator.instance._player1StartPosY/2f,0),new Vector3(LevelCreator.instance.levelEndTeleporterXPlace/2f,-LevelCreator.instance.levelEndTeleporterYPlace/2f,0),ref tempPath,0);
		// Monster maps are built only when the exit route has more than five waypoints; otherwise
		// map, map2 and map4 keep null entries.
		if(tempPath.Count > 5)  //some maps have just a couple of nodes in the path
		{
			Instance.Create2DMap();
			Instance.Populate2DmapRadius(1,map2);
			Instance.Populate2DmapRadius(3,map4);
		}
		else
		{
			Debug.Log ("non-walkable map");
		}


	}


	void Update()
	{
		// A new coroutine each frame; each waits for end of frame, and an empty dirty rectangle
		// makes it do nothing.
		StartCoroutine(UpdateMap());
		DrawmapLines(playerWalkable);
	}

	/// <summary>
	/// Base grid: only empty blocks are walkable. yCoord is stored as a positive distance down,
	/// y*Tilesize.
	/// </summary>
	void Create2DMap() 
	{
		int capacity = LevelCreator._level_x_size * LevelCreator._level_y_size;
		SetListsSize(capacity);
		
		for (int y = 0; y < LevelCreator._level_y_size; y++) 
		{
			for (int x = 0; x < LevelCreator._level_x_size; x++) 
			{

				float tempX = x * Tilesize;
				float tempY = -y * Tilesize;
				// ID is row-major, e.g. (3,2) on a 20-wide level is 2*20+3 = 43; it indexes the
				// open and closed arrays.
				int id = ((y*LevelCreator._level_x_size) + x);
				
				if (LevelCreator.instance.levelData[x,y] != BlockHandler.BlockType.empty) {
					map[x,y] = new Node(x, y, -tempY, id, tempX, 0.0f, false, null);
				}
				if (LevelCreator.instance.levelData[x,y] == BlockHandler.BlockType.empty) {
					map[x,y] = new Node(x, y, -tempY, id, tempX, 0.0f, true, null);
				}
			}
		}
	}

	/// <summary>
	/// Pit map for the player. The pit tests always reassign the node after the border test, so
	/// only pits end up blocked here; edges are blocked by PopulateWalkableMapRadius counting
	/// out-of-range cells as obstacles.
	/// </summary>
	void CreateWalkMap() 
	{
		for (int y = 0; y < LevelCreator._level_y_size; y++) 
		{
			for (int x = 0; x < LevelCreator._level_x_size; x++) 
			{
				float tempX = x * Tilesize;
				float tempY = -y * Tilesize;
				int id = ((y*LevelCreator._level_x_size) + x);
				
				if(y == 0 || y == LevelCreator._level_y_size-1|| x == 0 ||x == LevelCreator._level_x_size-1)
				{
					walkable[x,y] = new Node(x, y, -tempY, id, tempX, 0.0f, false, null);
				}
				if (LevelCreator.instance.levelData[x,y] == BlockHandler.BlockType.pit) {
					walkable[x,y] = new Node(x, y, -tempY, id, tempX, 0.0f, false, null);
				}
				if (LevelCreator.instance.levelData[x,y] != BlockHandler.BlockType.pit) {
					walkable[x,y] = new Node(x, y, -tempY, id, tempX, 0.0f, true, null);
				}
			}
		}
	}

	/// <summary>
	/// Copies map into mapref and blocks each cell whose (2r+1)x(2r+1) square holds an obstacle:
	/// radius 1 checks 3x3, radius 3 checks 7x7. Cells past the grid edge are ignored, not counted
	/// as obstacles. New nodes keep map itself unchanged.
	/// </summary>
	void Populate2DmapRadius(int radius, Node [,] mapref)
	{
		for (int y = 0; y < LevelCreator._level_y_size; y++) 
		{
			for (int x = 0; x < LevelCreator._level_x_size; x++) 
			{
				mapref[x,y] = new Node(map[x,y]);
				//size of monster can greater than 1 node therefore obstacles near the pathable nodes have to be checked
				for(int ty = -radius;ty < radius+1;ty ++)
				{
					for(int tx = -radius;tx < radius+1;tx ++)
					{
						if(y+ty > -1 && y+ty < LevelCreator._level_y_size  && x+tx > -1 && x+tx < LevelCreator._level_x_size  && !map[x+tx,y+ty].walkable)
						{
							mapref[x,y].walkable = false;
							// This break leaves only the tx loop; the check below then leaves the
							// ty loop.
							break;
						}
					}
					if(!mapref[x,y].walkable)
						break;
				}
			}
		}

	}

	/// <summary>
	/// Same clearance rule over walkable, but a cell past the edge counts as blocked, so every cell
	/// within radius of the border is unwalkable.
	/// </summary>
	void PopulateWalkableMapRadius(int radius, Node[,] mapref)
	{
		
		for (int y = 0; y < LevelCreator._level_y_size; y++) 
		{
			for (int x = 0; x < LevelCreator._level_x_size; x++) 
			{
				mapref[x,y] = new Node(walkable[x,y]);
				//size of monster can greater than 1 node therefore obstacles near the pathable nodes have to be checked
				for(int ty = -radius;ty < radius+1;ty ++)
				{
					for(int tx = -radius;tx < radius+1;tx ++)
					{
						if(y+ty > -1 && y+ty < LevelCreator._level_y_size  && x+tx > -1 && x+tx < LevelCreator._level_x_size )
						{
							if(!walkable[x+tx,y+ty].walkable)
							{
								mapref[x,y].walkable = false;
								break;
							}
						}
						else
						{
							mapref[x,y].walkable = false;
							break;
						}
					}
					if(!mapref[x,y].walkable)
						break;
				}
			}
		}
	}

	/// <summary>
	/// Recomputes clearance in map2 (radius 1) and map4 (radius 3) for the dirty rectangle only,
	/// from the current map. playerWalkable is not refreshed here.
	/// </summary>
	IEnumerator UpdateMap()
	{
		yield return new WaitForEndOfFrame();
		int radius = 1;
		//y = line x = row
		for (int y = (int)updateStart.y; y < (int)updateEnd.y+1  ;y++) 
		{
			for (int x = (int)updateStart.x; x < (int)updateEnd.x+1 ; x++) 
			{


				// Reset first, since a cell blocked earlier may be clear after a dig.
				map2[x,y].walkable = true;
				for(int ty = -radius;ty < radius+1;ty ++)
				{
					for(int tx = -radius;tx < radius+1;tx ++)
					{
						if(y+ty > -1 && y+ty < LevelCreator._level_y_size  && x+tx > -1 && x+tx < LevelCreator._level_x_size  && !map[x+tx,y+ty].walkable)
						{
							map2[x,y].walkable = false;
							break;
						}
					}
					if(!map2[x,y].walkable)
						break;
				}
			}
		}

		radius = 3;

		for (int y = (int)updateStart.y; y < (int)updateEnd.y+1  ;y++) 
		{
			for (int x = (int)updateStart.x; x < (int)updateEnd.x+1 ; x++) 
			{
				
				
				map4[x,y].walkable = true;
				for(int ty = -radius;ty < radius+1;ty ++)
				{
					for(int tx = -radius;tx < radius+1;tx ++)
					{
						if(y+ty > -1 && y+ty < LevelCreator._level_y_size  && x+tx > -1 && x+tx < LevelCreator._level_x_size  && !map[x+tx,y+ty].walkable)
						{
							map4[x,y].walkable = false;
							break;
						}
					}
					if(!map4[x,y].walkable)
						break;
				}
			}
		}
		// Emptying the rectangle makes later frames skip work until the next DynamicMapUpdate.
		ResetDynamicUpdate();
	}

	void ResetDynamicUpdate()
	{
		updateStart = new Vector2(LevelCreator._level_x_size,LevelCreator._level_y_size);
		updateEnd = new Vector2(0,0);
	}

	/// <summary>
	/// Marks a cell as opened and queues its neighbourhood for UpdateMap; x and y must be in range.
	/// </summary>
	public void DynamicMapUpdate(int x,int y)
	{
		map [x, y].walkable = true;
		DynUpdateMarker(x ,y);
	}
	
	/// <summary>
	/// Grows the dirty rectangle to also cover x±4, y±4, clamped to the grid. The margin 4 exceeds
	/// the largest clearance radius 3, so every map4 cell that can see this tile is rechecked. From
	/// an empty rectangle, a dig at (10,5) gives (6,1) to (14,9).
	/// </summary>
	void DynUpdateMarker(int x, int y)
	{
		int updateStartX = 0;
		int updateStartY = 0;
		int updateEndX = 0;
		int updateEndY = 0;
		if(x-4 < updateStart.x)
		{
			updateStartX = x-4;
		}
		else
		{
			updateStartX = (int)updateStart.x;
		}
		if(y-4 < updateStart.y)
		{
			updateStartY = y-4;
		}
		else
		{
			updateStartY = (int)updateStart.y;
		}
		if(x+4 > updateEnd.x)
		{
			updateEndX = x+4;
		}
		else
		{
			updateEndX = (int)updateEnd.x;
		}
		if(y+4 > updateEnd.y)
		{
			updateEndY = y+4;
		}
		else
		{
			updateEndY =(int) updateEnd.y;
		}
		if (updateStartX < 0) updateStartX = 0;
		if (updateStartY < 0) updateStartY = 0;
		if (updateEndX > LevelCreator._level_x_size - 1) updateEndX = LevelCreator._level_x_size - 1;
		if (updateEndY > LevelCreator._level_y_size - 1) updateEndY = LevelCreator._level_y_size - 1;
		
		updateStart = new Vector2(updateStartX, updateStartY);
		updateEnd = new Vector2(updateEndX, updateEndY);
	}

	void SetListsSize(int size) {
		openList = new Node[size];
		closedList = new Node[size];
	}

	/// <summary>
	/// pathfindingSize picks the grid: 0 playerWalkable, 2 map2, 4 map4, any other value map.
	/// monsterPath is replaced by a new list of waypoints after the start up to the end; it is
	/// empty when no route ends within 1 unit of endPos, and untouched if start or end is null.
	/// </summary>
	public void FindPath(Vector3 startPos, Vector3 endPos,ref List<Vector3> monsterPath, int pathfindingSize)
	{
		//declarations
		//monster path 0 = 1 tile (only player uses this), 2 = 2 tile, 4 = 4 tile pathfinding
		Node [,] reference = map;
		if(pathfindingSize==2)reference = map2;
		if(pathfindingSize == 4)reference = map4;
		if (pathfindingSize == 0) reference = playerWalkable;
		List<Vector3> path = new List<Vector3>();

		SetStartAndEndNode(startPos, endPos,reference);

		if (startNode != null && endNode != null)
		{
			//setup size of lists and finary heap needed for A* algorithm
			int capacity = LevelCreator._level_x_size * LevelCreator._level_y_size;
			// Open and closed sets are arrays indexed by node ID for constant-time lookup, made
			// fresh each call so no state carries between searches.
			openList = new Node[capacity];
			closedList = new Node[capacity];
			if(sortedOpenList.Count > 0)
				sortedOpenList.Clear();
			
			// The open-list slot must be filled before BHInsertNode, which writes sortedIndex onto
			// that node.
			openList[startNode.ID] = startNode;
			BHInsertNode(new NodeSearch(startNode.ID,startNode.F));
			
			bool pathComplete = false;
			while (pathComplete == false)
			{
				//get node with lowest F value from open list
				int lowestNodeID = BHGetLowest();
				if(lowestNodeID == -1)
				{
					break;								//No Path So Exit loop
				}
				
				
				currentNode = openList[lowestNodeID];
				
				closedList[currentNode.ID] = currentNode;		//Put Current node on the Closed List
				openList[lowestNodeID] = null;					//Remove it from the Open List
				
				//Check to see if the current node is the end node, if so the path is complete
				if (currentNode.ID == endNode.ID)
				{
					pathComplete = true;
				}
				//else loop through all current nodes options and use PathOpion to test
				else
				{
					
					NeighbourCheck(reference);
				}
			}
			//loop though all paths and create Vector 3 lists
			while (currentNode.parent != null)
			{ 
				// Walks back from the last popped node, which is the end node only on success; the
				// start node has no parent and is not added. yCoord is negated back to world y.
				path.Add(new Vector3(currentNode.xCoord,-currentNode.yCoord,currentNode.zCoord));
				currentNode = currentNode.parent;
			}
			
			// path[0] is still the end-most point; a failed search stops elsewhere, so a route
			// ending more than 1 unit short of endPos is dropped.
			if (path.Count > 0 && Vector3.Distance(path[0], endPos) > 1)
			{
				path.Clear();
			}
			
			
			path.Reverse ();
			monsterPath = path;
		}
		else
		{
			Debug.Log("Invalid start or end position");
		}
	}
	
	void SetStartAndEndNode(Vector3 start, Vector3 end,Node [,] mapref)
	{
		startNode = FindClosestNode(start,mapref);
		endNode = FindClosestNode(end,mapref);
	}
	
	/// <summary>
	/// Rounds a world position to a tile: (2.4,-1.6) with Tilesize 0.5 gives PosX 5, PosY -3, read
	/// as mapref[5,3]. The position must lie inside the grid, since the first lookup has no bounds
	/// check.
	/// </summary>
	Node FindClosestNode(Vector3 pos,Node [,] mapref)
	{
		int PosX = Mathf.RoundToInt( pos.x / Tilesize);
		int PosY = Mathf.RoundToInt(pos.y / Tilesize);
		
		//this has to be checked before anything else, does not work if object is in level limits
		Node tempNode = mapref[0,0];
		if(mapref[PosX,-PosY]!=null)
		{
			tempNode = mapref[PosX,-PosY];
		}
		else
		{
			for(int y = -1; y<2; y++)
			{
				for(int x = -1; x< 2;x ++)
				{
					if(mapref[PosX+y,-PosY+x]!=null)
					{
						tempNode = mapref[PosX+y,-PosY+x];
					}
				}
			}
		}
		// Returns a copy with no parent so the search never edits the map's nodes. Its y stays the
		// negative PosY, which NeighbourCheck and GetHeuristics compensate for.
		if(tempNode.walkable) return new Node(PosX, PosY, tempNode.yCoord,tempNode.ID,tempNode.xCoord,tempNode.zCoord, tempNode.walkable, null);
		
		// Start tile is blocked: take the first walkable tile of the surrounding 3x3, scanning row
		// by row, its y made negative too; if none, the blocked node is returned.
		for(int Y = -PosY-1; Y < ( -PosY+2); Y++)
		{
			for(int X =  PosX-1;  X< (PosX+2); X++)
			{
				if (Y >-1 && Y < LevelCreator._level_y_size  && X > -1 && (X < LevelCreator._level_x_size )) 
				{
					Node tempnode = mapref[X,Y];
					if(tempnode.walkable)
					{
						return new Node(X, -Y, tempnode.yCoord,tempnode.ID,tempnode.xCoord,tempnode.zCoord, tempnode.walkable, null);
					}
				}
			}
		}
		return new Node(PosX, PosY, tempNode.yCoord,tempNode.ID,tempNode.xCoord,tempNode.zCoord, tempNode.walkable, null);
		
	}
	
	/// <summary>
	/// Expands the eight neighbours of currentNode (four without MoveDiagonal) that are walkable
	/// and not closed. Abs undoes the negative y a start node carries.
	/// </summary>
	void NeighbourCheck(Node[,] mapref)
	{
		int currentNodeX = currentNode.x;
		int currentNodeY = currentNode.y;
		currentNodeY = Mathf.Abs(currentNodeY);
		//get all valid neighbour nodes around node
		for (int y = currentNodeY - 1; y < (currentNodeY + 2); y++)
		{
			for (int x = currentNodeX - 1; x < (currentNodeX + 2); x++)
			{
				if (y > -1 && y < mapref.GetLength(1)  && x > -1 && (x < mapref.GetLength(0) ))   //may not be the same every size
				{
					// Diagonal neighbours only while MoveDiagonal is set.
					if (!(y == currentNodeY && x == currentNodeX) && (MoveDiagonal || y == currentNodeY || x == currentNodeX))          //dont want middle 
					{
						if (mapref[x, y].walkable && !OnClosedList(mapref[x, y].ID))
						{
							//Test to see if node is already on the open list
							
							//if not OnOpen list create a path option
							if (!OnOpenList(mapref[x, y].ID))
							{
								//set the current node as the parent of the new node
								Node newNode = new Node(mapref[x, y].x, mapref[x, y].y,mapref[x,y].yCoord, mapref[x, y].ID,mapref[x,y].xCoord,mapref[x,y].zCoord, mapref[x, y].walkable, currentNode);
								//figure out H value based on dist from final pos
								newNode.H = GetHeuristics(mapref[x, y].x, mapref[x, y].y);
								//get the value for moving to this position
								newNode.G = GetMovementCost(currentNodeX, currentNodeY, x,y) + currentNode.G;	//get parents G cost aswell
								//add it to f value for node
								newNode.F = newNode.H + newNode.G;
								
								//get the added node ID 
								//add node to the open list
								openList[newNode.ID] = newNode;
								BHInsertNode(new NodeSearch(newNode.ID,newNode.F));
							}
							//if OnOpenList, check to see if this is a shorter route with a lower G value
							//if so redirect its parent pointer
							else
							{
								Node testnode = GetNodeFromOpenList(mapref[x, y].ID);
								// A cheaper route to an open node relinks its parent and lowers F;
								// since F only falls here, sifting up in BHSortNode restores heap
								// order.
								if (currentNode.G + GetMovementCost(currentNodeX, currentNodeY, x,y) < openList[mapref[x, y].ID].G)
								{
									testnode.parent = currentNode;
									testnode.G = currentNode.G + GetMovementCost(currentNodeX, currentNodeY,x,y);
									testnode.F = testnode.G + testnode.H;
									BHSortNode(testnode.ID,testnode.F);

								}
							}
					
						}
					}
					
				}
			}
		}
	}

	/// <summary>
	/// Extra cost for a tile reached through sand (15) or rock (40), read from the live level table
	/// rather than the pathing grids; other blocks add nothing.
	/// </summary>
	int GetDigCost(int x, int y)
	{
		//monster wont dig diagonally. monster will have priority to check the cost in this order: directly up , down left, right, then diagonally up ,down, left ,right
		//add extra dig costs if digging diagonally since map cost will increase
		int sandDigCost = 15;
		int rockDigCost = 40;

		if (LevelCreator._levelTable[x, y].blockType == BlockHandler.BlockType.sand)
		{
			return sandDigCost;
		}
		if (LevelCreator._levelTable[x, y].blockType == BlockHandler.BlockType.rock)
		{
			return rockDigCost;
		}
		return 0;
	}
	
	//cost for moving from x y position to i j
	int GetMovementCost(int x, int y, int j, int i)
	{
		// Moving from (x,y) to (j,i): 10 straight, 14 diagonal, about 10 times root 2. Dig costs
		// are added for tiles one step past the target: for a straight move the tile ahead and its
		// two side tiles, e.g. (4,4) to (5,4) checks (6,3), (6,4), (6,5), so rock ahead makes 50.
		// A diagonal move adds five tiles around the far corner.
		int cost = 10;
		
		int xDir = j - x;
		int yDir = i - y;
		if (x != j && y != i)
		{
			cost = 14;
		}
		
		// Tiles outside the grid are skipped and add nothing.
		if (j + xDir > -1 && j + xDir < LevelCreator._level_x_size  && i + yDir > -1 && i + yDir < LevelCreator._level_y_size )
		{
			cost += GetDigCost(j + xDir, i + yDir);
		}

		if (x != j && y != i)
		{
			if (j + xDir > -1 && j + xDir < LevelCreator._level_x_size  && y + yDir > -1 && y + yDir < LevelCreator._level_y_size )
			{
				cost += GetDigCost(j + xDir, y + yDir);
			}
			if (x+ xDir > -1 && x + xDir < LevelCreator._level_x_size  && i + yDir > -1 && i + yDir < LevelCreator._level_y_size )
			{
				cost += GetDigCost(x+xDir, i+yDir);
			}
			if (j + xDir > -1 && j + xDir < LevelCreator._level_x_size  && y > -1 && y < LevelCreator._level_y_size )
			{			
				cost += GetDigCost(j + xDir, y);
			}
			if (x> -1 && x < LevelCreator._level_x_size  && i + yDir > -1 && i + yDir < LevelCreator._level_y_size )
			{
				cost += GetDigCost(x , i + yDir);
			}
		}
		else if (x == j)
		{
			if (j - 1> -1 && j - 1 < LevelCreator._level_x_size  && i + yDir > -1 && i + yDir < LevelCreator._level_y_size )
			{
				cost += GetDigCost(j - 1, i + yDir);
			}
			if (j + 1> -1 && j + 1 < LevelCreator._level_x_size  && i + yDir > -1 && i + yDir < LevelCreator._level_y_size )
			{
				cost += GetDigCost(j + 1, i + yDir);
			}
		}
		else 
		{
			if (i - 1> -1 && i -1 < LevelCreator._level_y_size  && j + xDir > -1 && j + xDir < LevelCreator._level_x_size )
			{
				cost += GetDigCost(j+xDir, i - 1);
			}
			if (i + 1> -1 && i +1 < LevelCreator._level_y_size  && j + xDir > -1 && j + xDir < LevelCreator._level_x_size )
			{

				cost += GetDigCost(j + xDir, i + 1);
			}
		}

		return cost;
	}
	
	//changes the F value of a specific node in the SortedOpenList (needed to update main list)
	void ChangeFValue(int id, int F)
	{
		// Sets F on matching heap entries without moving them, so heap order is not restored here;
		// BHSortNode does both.
		foreach(NodeSearch li in sortedOpenList)
		{
			if(li.ID == id)
			{
				li.F = F;
			}
		}
	}
	
	//Checks to see if the node is already on the _openList
	bool OnOpenList(int id)
	{
		
		// Membership is a non-null slot at the node's ID.
		return openList[id] != null ? true:false;
		
	}
	
	//checks to see if the node is already on _closedlist
	bool OnClosedList(int id)
	{
		return closedList[id] != null ? true : false;
	}
	
	//calculates heuristic from node to current node
	//checks if BEGINNING of level is more interesting, can gain performance by checking more positions in the beginning
	//if that is more interesting compensate heuristic by removing half or 3/4 of x value
	int GetHeuristics(int x, int y)
	{
		//if difference is negative give value 0
		int aggressionFactor = HeuristicAggression < 0 ? 0 : HeuristicAggression;		//ternary operator
		// Manhattan distance times 10(1+aggression); negative aggression counts as 0. endNode.y is
		// stored negative, so y + endNode.y is the row gap: row 7 to end row 3 gives 4, costing 40
		// at aggression 0. Aggression above 0 overestimates, trading shortest routes for fewer
		// expanded nodes.
		return (int)(Mathf.Abs(x-endNode.x) * (10 + (10*aggressionFactor))) + (int)(Mathf.Abs(y + endNode.y) * (10 + (10* aggressionFactor)));
	}

	int GetHeuristics(Node a, Node b)
	{
		//if difference is negative give value 0
		int aggressionFactor = HeuristicAggression < 0 ? 0 : HeuristicAggression;		//ternary operator
		// Same scale, for two nodes whose y values share a sign.
		return (int)(Mathf.Abs(a.x-b.x) * (10 + (10*aggressionFactor))) + (int)(Mathf.Abs(a.y - b.y) * (10 + (10* aggressionFactor)));
	}

		
	
	
	
	//returns a node of a specific ID from the openlist
	Node GetNodeFromOpenList(int id)
	{
		return openList[id] != null ? openList[id] : null;
	}
	
	///////////////////////
	//BINARY HEAP FUNCTIONS
	/*nodes are sorted in descening order with lowest F value at the top*/

	//adds a NodeSearch to the Open List
	
		void BHInsertNode(NodeSearch ns)
		{
			//if first element, insert to top
			if(sortedOpenList.Count == 0)
			{
				sortedOpenList.Add(ns);
				openList[ns.ID].sortedIndex = 0;
				return;
			}
			//insert new element to bottom
			sortedOpenList.Add(ns);
			//sort until in correct place loop
			bool location = true;
			// Min-heap in a list: parent of i is (i-1)/2, children 2i+1 and 2i+2. Every swap also
			// rewrites sortedIndex on both open-list nodes so BHSortNode can find an entry without
			// searching.
			int nodePos = sortedOpenList.Count-1;
			openList[ns.ID].sortedIndex = nodePos;
			while(location)
			{
				// Integer division already floors for nodePos of 1 or more; nodePos 0 is caught
				// below before newPos is used.
				int newPos =System.Convert.ToInt32(Mathf.FloorToInt((nodePos-1)/2));
				if(nodePos == 0)
				{
					location = false;
					openList[sortedOpenList[nodePos].ID].sortedIndex = 0;
				}
				else if(sortedOpenList[nodePos].F < sortedOpenList[newPos].F)
				{
					NodeSearch tempNode = sortedOpenList[newPos];
					sortedOpenList[newPos] = sortedOpenList[nodePos];
					sortedOpenList[nodePos] = tempNode;
					openList[sortedOpenList[nodePos].ID].sortedIndex = nodePos;
					openList[sortedOpenList[newPos].ID].sortedIndex = newPos;
					nodePos = newPos;
				}
				else
				{
					location = false;
		
				}
			}
		}
		
		//Sorts beuarysHeap when a F value for a node changes
		void BHSortNode(int id, int F)
		{
			bool location  = true;
			
			// sortedIndex locates the entry directly, so the node must still be on the open list.
			int nodePos = openList[id].sortedIndex;
			sortedOpenList[nodePos].F = F;
			
			
			while(location)
			{
				int newPos = System.Convert.ToInt32(Mathf.FloorToInt((nodePos-1)/2));
				if(nodePos == 0)
				{
					location = false;
					openList[sortedOpenList[nodePos].ID].sortedIndex = 0;
				}
				else if(sortedOpenList[nodePos].F < sortedOpenList[newPos].F)
				{
					NodeSearch tempNode = sortedOpenList[newPos];
					sortedOpenList[newPos] = sortedOpenList[nodePos];
					sortedOpenList[nodePos] = tempNode;
					openList[sortedOpenList[nodePos].ID].sortedIndex = nodePos;
					openList[sortedOpenList[newPos].ID].sortedIndex = newPos;
					nodePos = newPos;
				}
				else
				{
					location = false;
				}
			}
		}
		
		//returns the id of the node with the lowest F value and sorts beuaryHeap
		int BHGetLowest()
		{
			//if just one element then return the only node
			if(sortedOpenList.Count == 1)
			{
				int top = sortedOpenList[0].ID;
				sortedOpenList.RemoveAt(0);

				return top;
			}
			//else if more than 1 node sort list (shift down)
			else if (sortedOpenList.Count > 1)
			{
				int top = sortedOpenList[0].ID;
				// Moves the last entry to the root and sifts down, swapping with the smaller child
				// until neither is smaller; equal F stays put.
				sortedOpenList[0] = sortedOpenList[sortedOpenList.Count-1];
				sortedOpenList.RemoveAt(sortedOpenList.Count-1);
				openList[sortedOpenList[0].ID].sortedIndex = 0;
				int pos = 0;
				bool location = true;
				while(location)
				{
					int left = pos*2+1;
					int right = pos*2+2;
					int min = -1;
					
					if(left < sortedOpenList.Count)
					{
						min = left;
					}
					else
					{
						break;
					}
					
					if(right < sortedOpenList.Count && sortedOpenList[right].F < sortedOpenList[left].F)
					{
						min = right;
					}
					if(sortedOpenList[pos].F > sortedOpenList[min].F)
					{
						NodeSearch tempNode = sortedOpenList[pos];
						sortedOpenList[pos] = sortedOpenList[min];
						sortedOpenList[min] = tempNode;
						openList[sortedOpenList[pos].ID].sortedIndex = pos;
						openList[sortedOpenList[min].ID].sortedIndex = min;
						pos = min;
					}
					else
					{
						break;
					}
					
				}
				return top;
			}
			// -1 for an empty heap, which FindPath treats as no route.
			return -1;
		}
	
	private void DrawmapLines(Node[,] mapref)
	{
		// Debug only: draws green lines from each cell to every walkable cell in its 3x3, itself
		// included.
		if(DrawmapInEditor && mapref != null)
		{
			//loop through children and create links
			for(int i = 0; i< mapref.GetLength(1); i++)
			{
				for(int j = 0; j< mapref.GetLength(0); j++)
				{
					
					for(int y = i-1; y < (i+2); y++)
					{
						for(int x = j - 1; x < (j+2); x++)
						{
							if(y < 0 || x < 0 || y >= mapref.GetLength(1)  || x >= mapref.GetLength(0) )
								continue;
							if(!mapref[x,y].walkable)
								continue;
							Vector3 parent = new Vector3(mapref[j,i].xCoord,-mapref[j,i].yCoord, mapref[j,i].zCoord-0.1f);
							Vector3 child = new Vector3(mapref[x,y].xCoord,-mapref[x,y].yCoord,mapref[x,y].zCoord-0.1f);
							Debug.DrawLine(parent,child,Color.green);
						}
					}
					
				}
			}
		}
	}

}
