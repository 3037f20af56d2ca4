/// <summary>
/// A pathfinding grid cell: grid position, world coordinates, ID, walkability, parent and the A*
/// costs (F = G + H, an int so the open list sorts on it).
/// </summary>
public class Node
{
    public int x;
    public int y;
    public float xCoord;
    public float yCoord;
    public float zCoord;
    public int ID;
    public bool walkable;
    public Node parent;
    public int G;
    public int H;
    public int F;
    public int sortedIndex;

    public Node(int x, int y, float yCoord, int id, float xCoord, float zCoord, bool walkable, Node parent)
    {
        this.x = x;
        this.y = y;
        this.yCoord = yCoord;
        ID = id;
        this.xCoord = xCoord;
        this.zCoord = zCoord;
        this.walkable = walkable;
        this.parent = parent;
    }

    public Node(Node node)
    {
        x = node.x;
        y = node.y;
        xCoord = node.xCoord;
        yCoord = node.yCoord;
        zCoord = node.zCoord;
        ID = node.ID;
        walkable = node.walkable;
        parent = node.parent;
        G = node.G;
        H = node.H;
        F = node.F;
        sortedIndex = node.sortedIndex;
    }
}
