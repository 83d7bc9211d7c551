/*
 * Plain data node for waypoint searches, with a position, ID, parent link, three scores F, G and
 * H, neighbor WaypointNode components and an active flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaypointListNode {

	 public Vector3 position;
	 public int ID;
	 public WaypointListNode parent;
	 public float F;  
	 public float H;
	 public float G;
	 public List<WaypointNode> neighbors;
		
	 public bool active;
	 public int sortedIndex = -1;	

	    public WaypointListNode()
	    {
	    }
	
		//Constructor
	    public WaypointListNode(Vector3 p,int id, WaypointListNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0){
	        this.position = p;
	        this.ID = id;
	        this.parent = wpParent;
	        this.neighbors = n;
	        this.F = f;
	        this.G = g;
	        this.H = h;
	    }

    /// <summary>
    /// The class is not a MonoBehaviour, so Unity never calls this Start.
    /// </summary>
    void Start()
    {

    }

}
