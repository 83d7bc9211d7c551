/*
 * Keeps only nearby level maps active. Initialize indexes the children whose names parse as
 * integers and collects their own children. Optimize then activates the groups from current minus
 * one to current plus one and deactivates the rest, so Initialize must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using Action = System.Action;

public class OptimizeMaps : MonoBehaviour {

	Dictionary<int, List<GameObject>> allLevels;
	
	public void Initialize()
	{
		allLevels = new Dictionary<int, List<GameObject>>();
		
		for (int i = 0; i < transform.childCount; i++) {
			Transform levelMap = transform.GetChild(i);
			
			int levelIndex;
			if (int.TryParse(levelMap.name, out levelIndex)) {
				var levels	= new List<GameObject>();
				for (int j = 0; j < levelMap.childCount; j++) {
					var trans	= levelMap.GetChild(j);
					levels.Add(trans.gameObject);
					
				}
				allLevels.Add(levelIndex, levels);
			}
		}
	}
	
	public void Optimize(int current)
	{
		foreach (var kvp in allLevels) {
			// Example: current 3 leaves the groups keyed 2, 3 and 4 active.
			kvp.Value.ForEach(level => level.SetActive(kvp.Key <= current + 1 && kvp.Key >= current - 1));
		}
	}
}
