/*
 * Serializable photo record. Create loads the thumbnail sprite from Resources at "PhotosThumb/"
 * plus the ID, and logs an error and leaves Photo null if no sprite is found there.
 */
using UnityEngine;

[System.Serializable]
public class CollectablePhoto {
	
	public string ID;
    public Sprite Photo;
	public string Caption;
	
	public static CollectablePhoto Create (string ID, string caption) {
        var newInstance = new CollectablePhoto();
        newInstance.ID = ID;
		newInstance.Caption = caption;
		var loadedPhoto = Resources.Load<Sprite>("PhotosThumb/" + ID);
		if (loadedPhoto == null) {
			Debug.LogError("No photo sprite found of id " + ID);
		} else {
			newInstance.Photo = loadedPhoto;
		}
        return newInstance;
    }
}
