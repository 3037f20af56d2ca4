/*
 * Pairs a node id with a cost so search entries can be ordered. Both the natural comparison and
 * SortOnFvalue sort by the integer F, ascending.
 */
using UnityEngine;
using System.Collections;

public class NodeSearch : System.IComparable<NodeSearch>   //used in pathfinding algorithm
{
	#region Fields
	int id;
	public int F;
	public float Fv;
	#endregion

	public NodeSearch(int i, int f)
	{
		id = i;
		F = f;
	}

	/// <summary>
	/// This overload sets only Fv, so F stays 0 and such entries compare equal to each other.
	/// </summary>
	public NodeSearch(int i, float f)
	{
		id = i;
		Fv = f;
	}

	#region Properties
	public int ID
	{
		get { return id; }
		private set { id = value;}
	}
	#endregion
	public int CompareTo(NodeSearch b)
	{
		return F.CompareTo(b.F);
	}
}

public class SortOnFvalue : System.Collections.Generic.IComparer<NodeSearch>
{
	public SortOnFvalue()
	{

	}
	public int Compare(NodeSearch a, NodeSearch b)
	{
		if (a.F > b.F)
			return 1;
		if (a.F < b.F)
			return -1;
		else
			return 0;
	}
}
