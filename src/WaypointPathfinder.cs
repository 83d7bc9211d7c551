using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A* over the level's WaypointNodes (the children of the PathFinder object it sits on, unless
/// nodes are given). FindPath runs from the node nearest the start to the node nearest the end
/// along the nodes' neighbors and returns their positions followed by the end point; the list is
/// empty when no route exists.
/// </summary>
public class WaypointPathfinder : MonoBehaviour {

	public static WaypointPathfinder Instance { get; private set; }

	public List<WaypointNode> nodes = new List<WaypointNode>();

	void Awake()
	{
		Instance = this;
		if (nodes.Count == 0)
		{
			nodes.AddRange(GetComponentsInChildren<WaypointNode>());
		}
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public List<Vector3> FindPath(Vector3 startPos, Vector3 endPos)
	{
		List<Vector3> path = new List<Vector3>();
		if (nodes.Count == 0)
		{
			return path;
		}

		// Search state lives in list nodes, so the scene's nodes are left untouched. IDs are
		// indexes into this array.
		WaypointListNode[] list = new WaypointListNode[nodes.Count];
		Dictionary<WaypointNode, int> index = new Dictionary<WaypointNode, int>();
		for (int i = 0; i < nodes.Count; i++)
		{
			list[i] = new WaypointListNode(nodes[i].position, i, null, nodes[i].neighbors);
			index[nodes[i]] = i;
		}
		int start = Nearest(list, startPos);
		int goal = Nearest(list, endPos);

		// active marks a node as reached; closed nodes are done.
		bool[] closed = new bool[list.Length];
		List<NodeSearch> open = new List<NodeSearch>();
		SortOnFvalue sorter = new SortOnFvalue();
		list[start].active = true;
		open.Add(new NodeSearch(start, 0));

		while (open.Count > 0)
		{
			open.Sort(sorter);
			int current = open[0].ID;
			open.RemoveAt(0);
			if (current == goal)
			{
				for (WaypointListNode n = list[goal]; n != null; n = n.parent)
				{
					path.Insert(0, n.position);
				}
				if (path[path.Count - 1] != endPos)
				{
					path.Add(endPos);
				}
				return path;
			}
			closed[current] = true;
			if (list[current].neighbors == null)
			{
				continue;
			}
			foreach (WaypointNode neighbor in list[current].neighbors)
			{
				int next;
				if (neighbor == null || !index.TryGetValue(neighbor, out next) || closed[next])
				{
					continue;
				}
				float g = list[current].G + Vector3.Distance(list[current].position, list[next].position);
				if (list[next].active && g >= list[next].G)
				{
					continue;
				}
				list[next].parent = list[current];
				list[next].G = g;
				list[next].H = Vector3.Distance(list[next].position, list[goal].position);
				list[next].F = g + list[next].H;
				// NodeSearch sorts on an int, so costs are kept in hundredths.
				int f = (int)(list[next].F * 100f);
				if (list[next].active)
				{
					open.Find(s => s.ID == next).F = f;
				}
				else
				{
					list[next].active = true;
					open.Add(new NodeSearch(next, f));
				}
			}
		}
		return path;
	}

	static int Nearest(WaypointListNode[] list, Vector3 position)
	{
		int best = 0;
		for (int i = 1; i < list.Length; i++)
		{
			if ((list[i].position - position).sqrMagnitude < (list[best].position - position).sqrMagnitude)
			{
				best = i;
			}
		}
		return best;
	}
}
