/*
 * Marks a waypoint in the scene and draws it in the editor. In play mode Start disables its
 * collider, and Start caches its world position. OnDrawGizmos refreshes the position, draws an
 * icon or a cube, and draws lines to each neighbor, in yellow when isActive is set.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class WaypointNode : MonoBehaviour {
	
	public Vector3 position;
	public int ID;
	public WaypointNode parent;
	public float F;  
	public float H;
	public float G;
	public List<WaypointNode> neighbors;
	
	public bool isActive;

	public WaypointNode()
	{
	}
	
	//Constructor
	public WaypointNode(Vector3 p,int id, WaypointNode wpParent = null, List<WaypointNode> n = null, float f = 0, float g = 0, float h = 0){
        this.position = p;
        this.ID = id;
        this.parent = wpParent;
        this.neighbors = n;
        this.F = f;
        this.G = g;
        this.H = h;
    }

    void Start()
    {
        // ExecuteInEditMode also runs Start in the editor, so the collider is turned off only
        // during play.
        if (Application.isPlaying && gameObject.collider != null)
        {
            gameObject.collider.enabled = false;
        }

        position = this.gameObject.transform.position;
    }

	void OnDrawGizmos()
    {
        position = this.transform.position;
        Gizmos.color = isActive ? Color.yellow : Color.green;

        // A one-character name such as B draws text_B.tif, a name such as A12 draws text_12.tif,
        // and any other name draws a cube.
        if (this.gameObject.name.Length == 1)
            Gizmos.DrawIcon(position + new Vector3(0, 0.5f, 0), "text_" + this.gameObject.name + ".tif");
        else if (this.gameObject.name.StartsWith("A") && this.gameObject.name.Length > 1)
            Gizmos.DrawIcon(position + new Vector3(0, 0.5f, 0), "text_" + this.gameObject.name.Substring(1) + ".tif");
        else
            Gizmos.DrawCube(position + new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1));

        foreach (WaypointNode pathway in neighbors)
        {
            if (pathway != null)
            {
                Gizmos.color = isActive ? Color.yellow : Color.red;
                // Lines end at each neighbor's cached position, which that node updates in its own
                // Start and OnDrawGizmos.
                Gizmos.DrawLine(position + Vector3.up * 0.5f, pathway.position + Vector3.up * 0.5f);
            }
        }
    }
}
