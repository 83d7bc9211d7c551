/*
 * Map progress value for one ID, loaded from and saved to the user document under a key built from
 * that ID.
 */
using UnityEngine;
using System;

public class PlayerMapModel {
	private string iD;
	public string ID {
		get { return this.iD; }
		set { this.iD = value; }
	}

	private int mapValue;
	public int MapValue {
		get { return this.mapValue; }
		set {
			// Only increases are accepted. Equal or lower values are ignored, so nothing is saved
			// and no event fires.
			if (this.mapValue < value) {
				this.mapValue = value;
				xDataPrefs.Set("UserDocument", "PlayerMap:" + iD, this.mapValue);
				if (onMapValueChanged != null) {
					onMapValueChanged(this);
				}
			}
		}
	}

	private Action<PlayerMapModel> onMapValueChanged;
	public event Action<PlayerMapModel> OnMapValueChanged {
		add { this.onMapValueChanged += value; }
		remove { this.onMapValueChanged -= value; }
	}

	public PlayerMapModel (string iD) {
		this.iD = iD;
		this.mapValue = xDataPrefs.Get<int>("UserDocument", "PlayerMap:" + iD, 0);
	}
}
