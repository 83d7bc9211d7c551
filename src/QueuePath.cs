/*
 * Holds one path request: the start and end positions and the callback that receives the resulting
 * list of points.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QueuePath {
	 public Vector3 startPos;
	 public Vector3 endPos;
	 public Action<List<Vector3>> storeRef;
		
	    //Constructor
	    public QueuePath (Vector3 sPos, Vector3 ePos,  Action<List<Vector3>> theRefMethod){
			startPos = sPos;
			endPos = ePos;
			storeRef = theRefMethod;
	 }
}
