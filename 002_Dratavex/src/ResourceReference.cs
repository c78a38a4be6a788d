/*
 * Loads an asset from a Resources path on first Load and caches it in _value. Unload releases the
 * asset and clears the cache, so the next Load reads it again.
 */
using UnityEngine;

[System.Serializable]
public class ResourceReference<T> : ResourceReference where T : Object {
	[SerializeField]
	public string _resourceLocation;

	public string resourceLocation {
		get { return _resourceLocation; }
		set { _resourceLocation = value; }
	}

	public T _value;

	public T value {
		get { return _value; }
	}

	public bool loaded {
		get { return _value != null; }
	}

	public T Load() {
		if (loaded) return this.value;

		_value = Resources.Load<T>(resourceLocation);

		return this.value;
	}

	public void Unload() {
		// If nothing is loaded, there is nothing to release.
		if (_value == null) return;

        Resources.UnloadAsset(_value);

        this._value = null;
	}
}
