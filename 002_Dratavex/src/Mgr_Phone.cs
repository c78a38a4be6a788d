/*
 * Gives the rest of the game static access to the phone UI: the phone and social media panels and
 * their system components, which are fetched from the panels on first use and cached. It also maps
 * media call names to sprites and back, using two lists in MediaData that are read by matching
 * index. SpawnInterstitialOverlay builds a social media post from a Resources prefab, fills in its
 * text, stats and avatar, and then starts the overlay's timer.
 */
using UnityEngine;

public class Mgr_Phone : MonoBehaviour {
	public RectTransform socialMediaOverlayContainer;

	public AudioClip blipClip;
	
	public CanvasGroup PhoneCanvasGroup;
	static Mgr_Phone instance;
	
	public GameObject phonePanel;
	public GameObject socialMediaPanel;

	public SO_PhoneMediaList MediaData;

	private Scr_PhoneSystem phoneSystem;

	private SocialMediaSystem socialMediaSystem;
	
	/// <summary>
	/// If no instance has been stored yet, the first Mgr_Phone found in the scene is used. Awake
	/// overwrites the stored instance every time, so the most recently awakened one wins.
	/// </summary>
	public static Mgr_Phone Instance { get {
			if (instance == null) {
				instance = FindObjectOfType<Mgr_Phone>();
			}
			return instance; } 
	}

	void Awake () {
		instance = this;
	}
	
	public static GameObject PhonePanel { get { return Instance.phonePanel; } }
	public static GameObject SocialMediaPanel { 
		get {
			return Instance.socialMediaPanel; } }

	public static Scr_PhoneSystem PhoneSystem {
		get {
			if (Instance.phoneSystem == null) {
				// GetComponent runs only while the cache is null; later calls return the stored
				// component.
				Instance.phoneSystem = PhonePanel.GetComponent<Scr_PhoneSystem>();
			}
			return Instance.phoneSystem;
		}
	}	

	public static SocialMediaSystem SocialMediaSystem
	{
		get
		{
			if (Instance.socialMediaSystem == null) {
				Instance.socialMediaSystem = SocialMediaPanel.GetComponent<SocialMediaSystem>();
			}
			return Instance.socialMediaSystem;
		}
	}	

	// phone needs to print images, so it loads its own data for this. nothing else will attempt this.
	public static Sprite GetMediaFor (string callname) {
		// calls and assets are parallel lists, so a call name at index i returns the sprite at
		// index i. Both lists must stay in the same order.
		int index = Instance.MediaData.calls.IndexOf(callname);
		if (index == -1) {
			Debug.LogError("No media of name " + callname + " defined in the SO. Please check MediaData.");
			return null;
		}
		return Instance.MediaData.assets[index];
	}

	public static string GetMediaCallFor(string assetName) {
		// This is the reverse lookup. It scans the assets by name and returns the call name at the
		// first matching index.
		for (int i = 0; i < Instance.MediaData.assets.Count; i++) {
			if(Instance.MediaData.assets[i].name == assetName) {
				return Instance.MediaData.calls[i];
			}
		}
		Debug.LogError("No assett of name " + assetName + " defined in the SO. Please check MediaData.");
		return null;
	}

	public void SpawnInterstitialOverlay(string displayName, string handle, string content, int replies = -1,
		int retweets = -1, int likes = -1) {
		
		GameObject interstitialOverlay = Instantiate(Resources.Load("SocialMediaOverlay", typeof(GameObject))) as GameObject;
		interstitialOverlay.transform.SetParent(socialMediaOverlayContainer.transform, false);
		var socialMediaPost = interstitialOverlay.GetComponent<SocialMediaPost>();
		SocialMediaMsgController.ResizeNewBubble(interstitialOverlay,content,socialMediaPost);
		var socialMediaPost2 = interstitialOverlay.GetComponent<SocialMediaPost>();
		socialMediaPost2.PassNames(displayName, handle);
		socialMediaPost2.PassStats(replies, retweets, likes);
        
		// The avatar prefab is looked up by display name. If none exists, the Blank avatar is used
		// and flagged so initials are shown instead.
		var avatarResource = Resources.Load("PhoneAvatars/"+displayName);
		bool defaultResource = false;
		if (avatarResource == null)
		{
			defaultResource = true;
			avatarResource = Resources.Load("PhoneAvatars/Blank");
		}
        
		GameObject avatar = Instantiate(avatarResource) as GameObject;
        
		avatar.transform.SetParent(interstitialOverlay.GetComponent<SocialMediaPost>().AvatarContainer);
		avatar.transform.localScale = Vector2.one;
		avatar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
		avatar.GetComponent<RectTransform>().sizeDelta = new Vector2(socialMediaPost.AvatarSize,socialMediaPost.AvatarSize);
		avatar.GetComponentInChildren<TMPro.TextMeshProUGUI>().font = LocalisationManager.currentFont;
        
		// Get the first letter of the name/callname for a default icon
		if (defaultResource)
		{
			// A two-character name is shown whole, so "AB" shows "AB". Any other name shows only
			// its first character, so "Rosa" shows "R".
			if (displayName.Length == 2)
			{
				avatar.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = displayName;
			}
			else
			{
				avatar.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = displayName[0].ToString();
			}
		}

		//Run a timer which will hold this message, then remove it on completion
		interstitialOverlay.GetComponent<SocialMediaOverlay>().StartTimer(content);
	}
}
