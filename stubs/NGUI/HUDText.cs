// Stand-in for the HUDText add-on (no NGUI here, nothing is drawn): every text added is kept in `added`.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public object value;
		public Color color;
		public float stayDuration;
		public int fontSize;
		public string sprite;
		public float time;
	}

	// Stand-in only: everything Add was given, oldest first.
	public readonly List<Entry> added = new List<Entry>();
	public string spriteName;

	// The game reaches the sprite setter through Manager.
	public HUDText Manager { get { return this; } }
	public void SetSprite(object sprite) { spriteName = sprite != null ? sprite.ToString() : null; }

	// As with HUDText's default curves, a text shows for its stay and then 3 s of rising and fading.
	public bool isVisible { get { return added.Exists(e => Time.time < e.time + e.stayDuration + 3f); } }

	public void Add(object obj, Color c, float stayDuration, int fontSize)
	{
		added.Add(new Entry { value = obj, color = c, stayDuration = stayDuration, fontSize = fontSize, sprite = spriteName, time = Time.time });
	}
}
