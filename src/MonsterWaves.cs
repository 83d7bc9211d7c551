/*
 * Holds one wave row, whose position fields arrive as comma-separated names. The names are
 * resolved to world positions through GameController.Instance.AllPositions. Spawn positions are
 * resolved on first read and cached, while attack positions are resolved when assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterWaves
{
	private String spawnPosition;
	private string[] spawnPositionNames;
	private Vector3[] spawnPositionVectors;
	
	private String attackPosition;
	private List<Vector3> attackPositionList = new List<Vector3>();
	private List<string> attackPositionNameList = new List<string>();
	
	public int Grade
	{
		get;
		set;
	}

	public int ChapterID
	{
		get;
		set;
	}
	
	public int LevelID
	{
		get;
		set;
	}
	
	public int BranchID
	{
		get;
		set;
	}

	public int WaveID
	{
		get;
		set;
	}

	public float WaveDuration
	{
		get;
		set;
	}
	public float FinishTime
	{
		get;
		set;
	}

	public int MonsterID
	{
		get;
		set;
	}

	public int SubID
	{
		get;
		set;
	}

	public float SubInterval
	{
		get;
		set;
	}

	public String SpawnPosition
	{
		get
		{
			return spawnPosition;
		}
		set
		{
			spawnPosition = value;
			spawnPositionNames = spawnPosition.Split(',');
		}
	}

	public String[] SpawnPositionNames
	{
		get
		{
			return spawnPositionNames;
		}
	}
	
	public Vector3[] SpawnPositionVector
	{

		get
		{
			if (spawnPositionVectors == null || spawnPositionVectors.Length <= 0)
			{
				// The array is built only when it is empty, so a later SpawnPosition change
				// updates the names but not this cache.
				spawnPositionVectors = new Vector3[SpawnPositionNames.Length];

				for (int i = 0; i < spawnPositionVectors.Length; i++)
				{
					
					// An empty name maps to the origin. For example, "A,,B" yields a zero vector
					// in the middle.
					if (String.IsNullOrEmpty(spawnPositionNames[i]))
					{
						spawnPositionVectors[i] = Vector3.zero;
					}
					else 
					{
						spawnPositionVectors[i] = GameController.Instance.AllPositions[spawnPositionNames[i]].position;
					}
					
					
				}
			}
			
			return spawnPositionVectors;
		}
	}

	public String AttackPosition
	{
		get
		{
			return attackPosition;
		}
		set
		{
			attackPosition = value;
			
			// An empty string leaves the lists untouched. Any other value needs
			// GameController.Instance and every named position to exist when it is assigned.
			if (!String.IsNullOrEmpty(attackPosition))
			{
				attackPositionNameList.AddRange(attackPosition.Split(','));
				for (int i = 0; i < attackPositionNameList.Count; i++)
				{
					attackPositionList.Add(GameController.Instance.AllPositions[attackPositionNameList[i]].position);
				}
			}
		}
	}

	public String[] AttackPositionNames
	{
		get
		{
			// The returned array is a copy, so editing it does not change the wave.
			return attackPositionNameList.ToArray();
		}
	}

	public Vector3[] AttackPositions
	{
		get
		{
			return attackPositionList.ToArray();
		}
	}

	public int PresetAnimation
	{
		get;
		set;
	}
}
