/*
 * Composites the layered 2D art under a camera's local hierarchy into one 16:9 frame, using a
 * command buffer attached to the camera at the end of its rendering. sortChildrenOf turns
 * renderers and effect components into an ordered display list, with sublayers bracketed by end
 * markers. generateCommandbuffer walks that list and draws into stacked temporary targets, running
 * filter passes and blend composites along the way. It then crops the result onto the camera
 * target, or into a static loading-screen texture. LateUpdate rebuilds the buffer every frame
 * through checkForChanges, and a static counter gives each shot its camera depth and blend alpha.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using Spine.Unity;
using GalmeTor;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class LayerEffectRenderer: MonoBehaviour {
	/// <summary>
	/// When true, every camera that is not under a minigame scene master has its buffer removed
	/// instead of drawn.
	/// </summary>
	static bool drawOnlyMinigames = false;
	/// <summary>
	/// Runs at subsystem registration, so the static flag starts false on each play session even if
	/// statics survived from a previous one.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
	static void Init() {
		drawOnlyMinigames = false;
	}
	public static void AllowOnlyMinigames(bool minigamesOnly) {
		drawOnlyMinigames = minigamesOnly;
		// Rebuilds every registered renderer right away so the flag takes effect without waiting
		// for the next LateUpdate.
		refreshActiveShots();
	}
	/// <summary>
	/// Holds the renderers whose camera is enabled; OnEnable, OnDisable and LateUpdate keep it in
	/// step with the camera's enabled state.
	/// </summary>
	public static List<LayerEffectRenderer> activeLayerEffectRenderers = new List<LayerEffectRenderer>();
	/// <summary>
	/// Written only in screenshot mode; each new screenshot releases the previous texture before
	/// replacing it.
	/// </summary>
	public static RenderTexture loadingScreenEstablishingScreenshot;
	/// <summary>
	/// Shared by every renderer: the shake is added to each shot's camera offset, and the zoom
	/// scales each art layer's view matrix.
	/// </summary>
	public static Vector2 resistantShake;
	public static float resistantZoom = 1f;

	/// <summary>
	/// The camera state seen in the previous LateUpdate, used to detect toggles of the camera's
	/// enabled flag.
	/// </summary>
	bool cameraWasActive = false;

	/// <summary>
	/// Builds a fresh display list and runs it once, immediately, into
	/// loadingScreenEstablishingScreenshot at the cropped resolution.
	/// </summary>
	public void ScreenshotForLoadingScreen(){
		setupIfNecessary();
		checkForResolutionChange();
		generateCommandbuffer(true, true);
		// Screenshot mode leaves out the global post layers, so the list is dropped to force a
		// full rebuild on the next checkForChanges.
		displayList = null;
	}

	/// <summary>
	/// Writes the order to the Renderer if there is one, otherwise to every LayerEffectSortable on
	/// the object, and only logs when neither exists.
	/// </summary>
	public static void RedundantlySetSortOrder(GameObject curItem, int newItemSortIndex, bool withUndoTracking = false){
		Renderer rend = curItem.GetComponent<Renderer>();
		if (rend) {
			rend.sortingOrder = newItemSortIndex;
		} else {
			LayerEffectSortable[] layers = curItem.GetComponents<LayerEffectSortable>();
			if(layers.Length == 0) Debug.Log("unsortable item found?? "+curItem.name);
			foreach(LayerEffectSortable layer in layers){
				layer.sortOrder = newItemSortIndex;
			}
		}
	}

	public static void refreshActiveShots(){
		foreach(LayerEffectRenderer layerRenderer in activeLayerEffectRenderers){
			layerRenderer.checkForChanges(true);
		}
	}

	void UpdateActiveList(bool add) {
		if(add) {
			// Guards against double registration, because OnEnable and LateUpdate can both add the
			// same renderer.
			if(!activeLayerEffectRenderers.Contains(this)) {
				activeLayerEffectRenderers.Add(this);
			}
		} else {
			activeLayerEffectRenderers.Remove(this);
		}
	}
	/// <summary>
	/// Builds the buffer even if the camera is disabled, but registers the renderer only when the
	/// camera is enabled.
	/// </summary>
	void OnEnable(){
		checkForChanges(true);
		if(myCam.enabled){
			UpdateActiveList(true);
		}
	}
	void OnDisable(){
		UpdateActiveList(false);
	}

	/// <summary>
	/// Removes every buffer with this name at this camera event, so regenerating never stacks two
	/// "draw layers" buffers.
	/// </summary>
	void clearOldBuffer(){
		foreach(var buff in myCam.GetCommandBuffers(_cameraEvent)){
			if(buff.name == myBufferName){
				myCam.RemoveCommandBuffer(_cameraEvent, buff);
			}
		}
	}

	const string myBufferName = "draw layers";
	const CameraEvent _cameraEvent = CameraEvent.AfterEverything;

	/// <summary>
	/// Requires the camera to sit two levels below the shot root; fewer ancestors throw here.
	/// </summary>
	public Transform getLocalHierarchyRoot() {
		return this.transform.parent.parent;
	}

	void debugLog(string msg){
		bool enabled = this.GetComponent<Camera>().enabled;
	}

	/// <summary>
	/// One step of the drawing walk; isShotContent is false for global post layers, which therefore
	/// don't get the camera wiggle.
	/// </summary>
	public abstract class DisplayListEntry {
		public int sortingOrder;
		public Transform transform;
		public bool isShotContent;
	}
	public class DisplayListArtLayer : DisplayListEntry {
		public Renderer renderer; //actually IS an art layer, NOT just likely to have one as a representative
	}
	public class DisplayListGrabLayer : DisplayListEntry {
		public GrabEffectSettingsBase grabEffectSettingsBase;
	}
	public class DisplayListPseudograbLayer : DisplayListEntry {
		public LayerEffectFilterCompPseudograb_Base pseudograbEffectSettingsBase;
		public bool isGenerative;
	}
	public class DisplayListSubLayer : DisplayListEntry {
		public SublayerEffectSettings sublayerEffectSettings;
		public List<DisplayListEntry> immediateChildren;
	}
	/// <summary>
	/// Closes the nearest open sublayer; it carries no transform and is inserted only after
	/// sorting.
	/// </summary>
	public class DisplayListEndSublayer : DisplayListEntry {
	}

	/// <summary>
	/// Collects renderers, grab, pseudograb and sublayer components below root, sorts them, and
	/// nests each entry under its closest sublayer ancestor. Example: root holds renderer A (order
	/// 0) and sublayer S (order 1), and S holds B (order 5) and C (order 2); the result is A, S, C,
	/// B, end marker.
	/// </summary>
	public List<DisplayListEntry> sortChildrenOf(Transform root, bool isShotContent, bool includeInactive){
		List<DisplayListEntry> curList = new List<DisplayListEntry>();
		// Sorts by sortingOrder first; ties fall back to hierarchy order.
		int DisplayListEntrySort(DisplayListEntry by, DisplayListEntry cc) {
			if (by.sortingOrder != cc.sortingOrder) {
				return by.sortingOrder.CompareTo(cc.sortingOrder);
			}

			Transform o = by.transform;
			Transform c = cc.transform;

			// Climbs c to the top; if no ancestor of c shares o's parent, c restarts and o moves
			// up one level. The sibling indices of the two ancestors that share a parent then
			// decide the order.
			while (o.parent != c.parent) {
				if(c.parent) c = c.parent;
				else {
					c = cc.transform;
					o = o.parent;
				}
			}
			return o.GetSiblingIndex().CompareTo(c.GetSiblingIndex());
		}
		// Shared setup for the component-based entries, which take their order from
		// LayerEffectSortable rather than from a Renderer.
		void SetupSortableBasic(DisplayListEntry newEntry, LayerEffectSortable curLayer){
			newEntry.sortingOrder = curLayer.sortOrder;
			newEntry.transform = curLayer.transform;
			newEntry.isShotContent = isShotContent;
			curList.Add(newEntry);
		}
		foreach (Renderer curRenderer in root.GetComponentsInChildren<Renderer>(includeInactive)){
			// Renderers carrying a SkeletonRenderSeparator are skipped, and so are disabled
			// renderers unless inactive ones are requested.
			if(!curRenderer.TryGetComponent<SkeletonRenderSeparator>(out _) &&
				(curRenderer.enabled || includeInactive)) {
				DisplayListArtLayer newEntry = new DisplayListArtLayer();
				newEntry.sortingOrder = curRenderer.sortingOrder;
				newEntry.transform = curRenderer.transform;
				newEntry.isShotContent = isShotContent;
				newEntry.renderer = curRenderer;
				curList.Add(newEntry);
			}
		}
		foreach (GrabEffectSettingsBase curGrabber in root.GetComponentsInChildren<GrabEffectSettingsBase>(includeInactive)){
			DisplayListGrabLayer newEntry = new DisplayListGrabLayer();
			SetupSortableBasic(newEntry, curGrabber);
			newEntry.grabEffectSettingsBase = curGrabber;
		}
		foreach (LayerEffectFilterCompPseudograb_Base curPseudoGrabber in root.GetComponentsInChildren<LayerEffectFilterCompPseudograb_Base>(includeInactive)){
			// The whole-shot blur is left out here because generateCommandbuffer appends it by
			// hand after all shot content.
			if(curPseudoGrabber != animeBlurSettings) {
				DisplayListPseudograbLayer newEntry = new DisplayListPseudograbLayer();
				SetupSortableBasic(newEntry, curPseudoGrabber);
				newEntry.pseudograbEffectSettingsBase = curPseudoGrabber;
				newEntry.isGenerative = curPseudoGrabber is LayerEffectFilterCompGenerative_Base;
			}
		}
		SublayerEffectSettings[] subLayerArray = root.GetComponentsInChildren<SublayerEffectSettings>(includeInactive);
		List<DisplayListSubLayer> subDisplayList = new List<DisplayListSubLayer>();
		foreach (SublayerEffectSettings curSubLayer in subLayerArray){
			DisplayListSubLayer newEntry = new DisplayListSubLayer();
			SetupSortableBasic(newEntry, curSubLayer);
			newEntry.sublayerEffectSettings = curSubLayer;
			newEntry.immediateChildren = new List<DisplayListEntry>();
			subDisplayList.Add(newEntry);
		}
		// Iterates a copy because matched entries are removed from curList inside the loop;
		// sublayer entries are themselves nested into outer sublayers this way.
		foreach(DisplayListEntry mainEntry in new List<DisplayListEntry>(curList)){
			Transform parent = mainEntry.transform.parent;
			bool found = false;
			// The search starts at the parent, so a component on the sublayer's own object stays
			// beside it rather than inside it.
			while(parent != null){
				foreach(DisplayListSubLayer subEntry in subDisplayList){
					if(parent == subEntry.transform){
						subEntry.immediateChildren.Add(mainEntry);
						curList.Remove(mainEntry);
						found = true;
						break;
					}
				}
				if(found) break;
				parent = parent.parent;
			}
		}
		curList.Sort(DisplayListEntrySort);
		// GetComponentsInChildren lists parents before their descendants, so an outer sublayer's
		// children, nested sublayers included, are already spliced in when an inner sublayer looks
		// up its own index.
		foreach(DisplayListSubLayer entry in subDisplayList){
			entry.immediateChildren.Sort(DisplayListEntrySort);
			entry.immediateChildren.Add(new DisplayListEndSublayer());
			curList.InsertRange(curList.IndexOf(entry)+1, entry.immediateChildren);
		}
		return curList;
	}

	List<DisplayListEntry> displayList;
	public const int margin4k = 180; //shifting during rack focus looked jankier than two times this value.
	/// <summary>
	/// Margin as a fraction of the crop: 180/3840 = 0.046875 of the width, 180/2160 of the height,
	/// so a 4K crop gets 180 pixels on each side.
	/// </summary>
	const float marginMultW = (margin4k/3840f);
	const float marginMultH = (margin4k/2160f);
	int lastKnownResolutionW;
	int lastKnownResolutionH;
	int croppedResolutionW;
	int croppedResolutionH;
	int curMarginW;
	int curMarginH;
	/// <summary>
	/// Size of every working render target: the crop plus a margin on both sides.
	/// </summary>
	int rtW;
	int rtH;
	bool fittingVertically;
	/// <summary>
	/// The share of a working target that the crop covers, under 1 on each axis.
	/// </summary>
	float visibleFracW;
	float visibleFracH;
	/// <summary>
	/// Full camera size over crop size; 1 on the axis the crop fills and at least 1 on the axis
	/// that is cut.
	/// </summary>
	float aspectFracW;
	float aspectFracH;
	public Camera myCam;
	Scr_CamController camController;
	public View camView;
	public WholeShotAnimeBlur animeBlurSettings;
	public bool allowOutlines;

	static int tempArtLayerRtId = Shader.PropertyToID("tempArtLayerRT");
	static int pingpongLayerRtId = Shader.PropertyToID("pingpongLayerRT");
	static int blendPseudograbRtId = Shader.PropertyToID("blendPseudograbRT");
	public static int outlineMaskRtId = Shader.PropertyToID("outlineMaskRT");
	
	Material frameCropMaterial;
	Material blendMaterial;
	Material blitMaterial;
	/// <summary>
	/// Static, so it counts shots across all renderers; it drives camera depth and whether a shot
	/// has anything behind it to blend over.
	/// </summary>
	static int shotsDrawnThisFrame = 0;
	/// <summary>
	/// Set even when nothing is found, so a missing holder is searched only once per component.
	/// </summary>
	bool globalPostLayersSearchedYet = false;
	Transform globalPostLayersGameobject;
	public const string globalPostHolderName = "GlobalPostLayers";
	public const string globalPostHolderPath = "SCENE_MASTER";

	/// <summary>
	/// Reused on every applyPostEffects call to avoid allocating lists.
	/// </summary>
	List<LayerEffectFilter_Base> miscFilters = new List<LayerEffectFilter_Base>();
	List<LayerEffectFilter_Base> rimFilters = new List<LayerEffectFilter_Base>();
	List<LayerEffectFilter_Base> sortedFilters = new List<LayerEffectFilter_Base>();
	
	/// <summary>
	/// Takes the first ViewController, inactive ones included, that belongs to the scene, and
	/// returns the direct child of its parent with the holder name; null if there is none.
	/// </summary>
	public static Transform FindGlobalPostLayersForScene(UnityEngine.SceneManagement.Scene scene){
		foreach (var c in UnityEngine.Object.FindObjectsOfType<ViewController>(true)) {
			if(c.gameObject.scene == scene){
				return c.transform.parent.Find(globalPostHolderName);
			}
		}
		return null;
	}

	/// <summary>
	/// One level of the compositing stack; subSettings is null only for the base target.
	/// </summary>
	private class SubLayerInfo {
		public int rtId;
		public LayerEffectBlendMode blendMode;
		public SublayerEffectSettings subSettings;
		public SubLayerInfo(int _rtId, SublayerEffectSettings _subSettings) {
			rtId = _rtId;
			subSettings = _subSettings;
			blendMode = subSettings ? subSettings.blendMode : LayerEffectBlendMode.Normal;
		}
	}
	/// <summary>
	/// Records the full draw sequence into a newly attached buffer. In screenshot mode it also
	/// executes the buffer at once, into the static texture instead of the camera target.
	/// </summary>
	void generateCommandbuffer(bool regenerateDisplayList, bool screenshotMode) {
		bool isMinigameCam = false;
		// The scene master sits two levels above the shot root; any other name is logged and
		// treated as a non-minigame camera.
		var holderName = getLocalHierarchyRoot().parent.parent.name;
		switch(holderName){
			case "SCENE_MASTER":
				break;
			case "SCENE_MASTER_Minigame":
				isMinigameCam = true;
				break;
			default:
				Debug.LogError("UNKNOWN SCENE MASTER NAME"); 
				break;
		}

		if(drawOnlyMinigames && !isMinigameCam){
			clearOldBuffer();
			return;
		}
		if(regenerateDisplayList) {
			displayList = sortChildrenOf(getLocalHierarchyRoot(), true, false);
			// Appended after sorting, so the whole-shot blur always runs after every piece of shot
			// content.
			if(animeBlurSettings){
				DisplayListPseudograbLayer newEntry = new DisplayListPseudograbLayer();
				newEntry.transform = animeBlurSettings.transform;
				newEntry.pseudograbEffectSettingsBase = animeBlurSettings;
				displayList.Add(newEntry);
			}
			if(!screenshotMode){
				if(!globalPostLayersSearchedYet){
					globalPostLayersGameobject = FindGlobalPostLayersForScene(this.gameObject.scene);
					globalPostLayersSearchedYet = true;
				}
				if(globalPostLayersGameobject != null){
					// Global post layers go after all shot content and are drawn without the
					// camera wiggle.
					displayList.AddRange(sortChildrenOf(globalPostLayersGameobject, false, false));
				}
			}

		}
		// Copies of the resource materials are made once per component; frameCropMaterial alone
		// marks whether all three exist.
		if (!frameCropMaterial) {
			frameCropMaterial = new Material(Resources.Load<Material>("LayerEffectCropMaterial"));
			blendMaterial = new Material(Resources.Load<Material>("LayerEffectBlendMaterial"));
			blitMaterial = new Material(Resources.Load<Material>("LayerEffectFlipSafeBlitMaterial"));
		}

		// Colour-only targets at margin-padded size; mipmaps exist but are never generated
		// automatically.
		RenderTextureDescriptor layerRtDescriptor = new RenderTextureDescriptor();
		layerRtDescriptor.width = rtW;
		layerRtDescriptor.height = rtH;
		layerRtDescriptor.depthBufferBits = 0;
		layerRtDescriptor.msaaSamples = 1;
		layerRtDescriptor.dimension = TextureDimension.Tex2D;
		layerRtDescriptor.autoGenerateMips = false;
		layerRtDescriptor.useMipMap = true;
		layerRtDescriptor.colorFormat = RenderTextureFormat.Default;

		clearOldBuffer();
		CommandBuffer drawLayersBuffer = new CommandBuffer();
		drawLayersBuffer.name = myBufferName;
		myCam.AddCommandBuffer(_cameraEvent, drawLayersBuffer);

		Vector2 cameraWiggle = Vector2.zero;
		Matrix4x4 oldViewMatrix = new Matrix4x4();
		List<SubLayerInfo> compositingStack = new List<SubLayerInfo>();
		int currentCompositorRtId = -1;

		// Despite the name, this sets a projection widened to cover the margin, saves the camera's
		// view matrix, and gathers the frame's combined camera offset into cameraWiggle.
		void overrideCameraCullingMatrix(Camera cam){
			//cull with full camera matrix please. some layers might poke out and cant
			//be pushed back far enough...
			if(cam.orthographic){
				//the centered crop uses balanced sizes on x and y, so zoom is different on x
				float orthoHeight = cam.orthographicSize / visibleFracH;
				// Width is derived from a fixed 16:9, not the camera aspect. At 1080p visibleFracH
				// is 1080/1260 ≈ 0.857, so an ortho size of 5 becomes about 5.83.
				float orthoWidth = cam.orthographicSize / 9f * 16f / visibleFracW;
				drawLayersBuffer.SetProjectionMatrix(Matrix4x4.Ortho(-orthoWidth, orthoWidth, -orthoHeight, orthoHeight, cam.nearClipPlane, cam.farClipPlane));
			}
			else{
				const float standardAspect = 1.7777778f;
				Matrix4x4 newMat = Matrix4x4.Perspective(cam.fieldOfView, standardAspect, cam.nearClipPlane, cam.farClipPlane);
				// Shrinking the focal scale by the visible fraction widens the field of view just
				// enough to fill the margin.
				newMat.m00 *= visibleFracW;
				newMat.m11 *= visibleFracH;
				drawLayersBuffer.SetProjectionMatrix(newMat);
			}
			oldViewMatrix = cam.worldToCameraMatrix;
			cameraWiggle = Vector2.zero;
			LayerEffectWiggle myCamWiggle = cam.GetComponent<LayerEffectWiggle>();
			if (myCamWiggle){
				cameraWiggle = myCamWiggle.getCurrentWiggleOff();
			}
			// Input movement and pan are subtracted, and the shared shake is added.
			cameraWiggle -= Scr_InputMaster.Instance.CameraChoiceMovement*2f;
			cameraWiggle -= new Vector2(this.camController.PanPosition.x, this.camController.PanPosition.y);

			cameraWiggle += resistantShake;
			float curSwaySpd = camView.currentSwaySpdMult * 1f;
			float curSwayDist = camView.currentSwayDistMult * 1f;
			// Time is quantized to 24 steps per second, so the sway moves in steps. For example, t
			// = 1.03 gives floor(24.72)/24 = 1.0.
			float wiggleTime = Mathf.Floor(GameTime.time * 24f)/24f;
				wiggleTime *= curSwaySpd;
			// The y sample is offset by 100 times the speed so the two axes don't move in
			// lockstep.
			cameraWiggle += new Vector2(Dratavex.Math.slowNoise(wiggleTime), 
										Dratavex.Math.slowNoise((wiggleTime + (100f*curSwaySpd)))
										) * curSwayDist;
		}

		// Pushes a new target whose id depends on stack depth ("combinedBigRT0" for the base,
		// "combinedBigRT1" for a first-level sublayer), so sibling sublayers reuse the same id.
		void setupNewSubLayerComposite(SublayerEffectSettings subSettings){
			currentCompositorRtId = Shader.PropertyToID("combinedBigRT"+compositingStack.Count.ToString());
			compositingStack.Add(new SubLayerInfo(currentCompositorRtId, subSettings));
			
			drawLayersBuffer.GetTemporaryRT(currentCompositorRtId, layerRtDescriptor, FilterMode.Bilinear);
			clearCompositingRendertarget(currentCompositorRtId, subSettings ? subSettings.blendMode : LayerEffectBlendMode.Normal);
		}
		// Clears to the neutral colour of the blend mode: white for the darkening modes, 50% grey
		// for the overlay and light modes, transparent otherwise. Depth is cleared too.
		void clearCompositingRendertarget(int rtId, LayerEffectBlendMode blendMode){
			drawLayersBuffer.SetRenderTarget(rtId);
			Color clearCol = Color.clear;
			switch(blendMode){
				case LayerEffectBlendMode.Multiply:
				case LayerEffectBlendMode.Darken:
				case LayerEffectBlendMode.ColorBurn:
				case LayerEffectBlendMode.LinearBurn:
				case LayerEffectBlendMode.DarkerColor:
				case LayerEffectBlendMode.Divide:
					clearCol = Color.white;
					break;
					
				case LayerEffectBlendMode.Overlay:
				case LayerEffectBlendMode.SoftLight:
				case LayerEffectBlendMode.HardLight:
				case LayerEffectBlendMode.VividLight:
				case LayerEffectBlendMode.LinearLight:
				case LayerEffectBlendMode.PinLight:
					clearCol = Color.gray;
					break;
			}
			drawLayersBuffer.ClearRenderTarget(true, true, clearCol);
		}
		// Needs at least two stack entries; only the end markers call it, so the base target is
		// never popped.
		void closeSubLayer(){
			SubLayerInfo lastLayer = compositingStack[compositingStack.Count-1];
			compositingStack.RemoveAt(compositingStack.Count-1);
			SubLayerInfo newLastLayer = compositingStack[compositingStack.Count-1];
			// The current target must point at the parent before applyPostEffects, because the
			// composite writes into currentCompositorRtId.
			currentCompositorRtId = newLastLayer.rtId;
			applyPostEffects(lastLayer.subSettings ? lastLayer.subSettings.gameObject : null, lastLayer.rtId);
			drawLayersBuffer.ReleaseTemporaryRT(lastLayer.rtId);
		}
		// Blends srcRtId onto the current composite using tint, opacity and blend mode from the
		// layer's LayerEffectLayer_Base, or white, 1 and Normal without one.
		void compositeLayerRtOverPrevious(int srcRtId, GameObject srcLayer, LayerEffectBlendMode? overrideBlend=null){
			Color tintColor = Color.white;
			float opacity = 1f;
			LayerEffectBlendMode blendMode = LayerEffectBlendMode.Normal;
			LayerEffectLayer_Base layerSettings = srcLayer.GetComponent<LayerEffectLayer_Base>();
			if (layerSettings){
				tintColor = layerSettings.tintColor;
				opacity = layerSettings.opacity;
				blendMode = layerSettings.blendMode;
			}
			// Custom comp passes pass an explicit blend mode, which wins over the component's
			// setting.
			blendMode = overrideBlend ?? blendMode;
			LayerEffectFlicker myFlicker = srcLayer.GetComponent<LayerEffectFlicker>();
			if (myFlicker){
				opacity *= myFlicker.getCurrentFlicker();
			}
			// Only the keyword that matches the chosen mode is enabled, selecting one blend
			// variant in the shared material.
			drawLayersBuffer.SetKeyword("LE_blendAlpha", blendMode == LayerEffectBlendMode.Normal);
			drawLayersBuffer.SetKeyword("LE_blendMultiply", blendMode == LayerEffectBlendMode.Multiply);
			drawLayersBuffer.SetKeyword("LE_blendAdd", blendMode == LayerEffectBlendMode.Add);
			drawLayersBuffer.SetKeyword("LE_blendOverlay", blendMode == LayerEffectBlendMode.Overlay);
			drawLayersBuffer.SetKeyword("LE_blendSoftLight", blendMode == LayerEffectBlendMode.SoftLight);
			drawLayersBuffer.SetKeyword("LE_blendHardLight", blendMode == LayerEffectBlendMode.HardLight);
			drawLayersBuffer.SetKeyword("LE_blendMask", blendMode == LayerEffectBlendMode.Mask);
			drawLayersBuffer.SetKeyword("LE_blendMaskCutout", blendMode == LayerEffectBlendMode.MaskCutout);
			drawLayersBuffer.SetKeyword("LE_blendDarken", blendMode == LayerEffectBlendMode.Darken);
			drawLayersBuffer.SetKeyword("LE_blendLighten", blendMode == LayerEffectBlendMode.Lighten);
			drawLayersBuffer.SetKeyword("LE_blendHue", blendMode == LayerEffectBlendMode.Hue);
			drawLayersBuffer.SetKeyword("LE_blendSaturation", blendMode == LayerEffectBlendMode.Saturation);
			drawLayersBuffer.SetKeyword("LE_blendColor", blendMode == LayerEffectBlendMode.Color);
			drawLayersBuffer.SetKeyword("LE_blendLuminosity", blendMode == LayerEffectBlendMode.Luminosity);
			drawLayersBuffer.SetKeyword("LE_blendScreen", blendMode == LayerEffectBlendMode.Screen);
			drawLayersBuffer.SetKeyword("LE_blendDifference", blendMode == LayerEffectBlendMode.Difference);
			drawLayersBuffer.SetKeyword("LE_blendExclusion", blendMode == LayerEffectBlendMode.Exclusion);
			drawLayersBuffer.SetKeyword("LE_blendColorBurn", blendMode == LayerEffectBlendMode.ColorBurn);
			drawLayersBuffer.SetKeyword("LE_blendLinearBurn", blendMode == LayerEffectBlendMode.LinearBurn);
			drawLayersBuffer.SetKeyword("LE_blendLinearDodge", blendMode == LayerEffectBlendMode.LinearDodge);
			drawLayersBuffer.SetKeyword("LE_blendVividLight", blendMode == LayerEffectBlendMode.VividLight);
			drawLayersBuffer.SetKeyword("LE_blendLinearLight", blendMode == LayerEffectBlendMode.LinearLight);
			drawLayersBuffer.SetKeyword("LE_blendPinLight", blendMode == LayerEffectBlendMode.PinLight);
			drawLayersBuffer.SetKeyword("LE_blendHardMix", blendMode == LayerEffectBlendMode.HardMix);
			drawLayersBuffer.SetKeyword("LE_blendDarkerColor", blendMode == LayerEffectBlendMode.DarkerColor);
			drawLayersBuffer.SetKeyword("LE_blendLighterColor", blendMode == LayerEffectBlendMode.LighterColor);
			drawLayersBuffer.SetKeyword("LE_blendSubtract", blendMode == LayerEffectBlendMode.Subtract);
			drawLayersBuffer.SetKeyword("LE_blendDivide", blendMode == LayerEffectBlendMode.Divide);
			// Opacity, flicker included, reaches the shader only through the tint's alpha.
			tintColor.a *= opacity;
			drawLayersBuffer.SetGlobalColor("LE_TintColor", tintColor);

			// The blend shader gets the backdrop as a copied texture, since it writes into the
			// composite itself.
			drawLayersBuffer.GetTemporaryRT(blendPseudograbRtId, layerRtDescriptor, FilterMode.Bilinear);
			drawLayersBuffer.Blit(currentCompositorRtId, blendPseudograbRtId, blitMaterial);
			drawLayersBuffer.SetGlobalTexture("_PseudograbTexture", blendPseudograbRtId);
			drawLayersBuffer.Blit(srcRtId, currentCompositorRtId, blendMaterial);
			drawLayersBuffer.ReleaseTemporaryRT(blendPseudograbRtId);
		}
		// Runs every filter pass on a layer's target, ping-ponging with a second target, and then
		// composites whichever target holds the last result.
		void applyPostEffects(GameObject layer, int sourceRtId){
			int fromRtId = -1;
			int toRtId = -1;
			// After an odd number of passes the result sits in the ping-pong target; fromRtId
			// always names the latest output.
			void swapRts(){ //swap pointers by aliasing
				if(fromRtId == sourceRtId) {
					fromRtId = pingpongLayerRtId;
					toRtId = sourceRtId;
				} else {
					fromRtId = sourceRtId;
					toRtId = pingpongLayerRtId;
				}
			}



			LayerEffectRackFocusable rackFocusable = layer.GetComponent<LayerEffectRackFocusable>();
			if (rackFocusable != null)
			{
				LayerEffectFilterBlur blurFilter = layer.GetComponent<LayerEffectFilterBlur>();
				// Blur grows with distance from the focus distance. For example, 5 m with distVal
				// 10 and multVal 1 gives |1 − 0.5| × 1 × 20 = 10.
				blurFilter.blurAmt = System.Math.Abs( 1 - rackFocusable.MetersFromCamera / RackFocusMixerBehaviour.distVal);
				blurFilter.blurAmt = blurFilter.blurAmt * RackFocusMixerBehaviour.multVal;
				blurFilter.blurAmt = blurFilter.blurAmt * 20;
			}

			drawLayersBuffer.GetTemporaryRT(pingpongLayerRtId, layerRtDescriptor, FilterMode.Bilinear);

			fromRtId = sourceRtId;
			toRtId = pingpongLayerRtId;

			bool hasHandledCompLogic = false;
			if(layer){ //add pingpong blit for any filters that need it
				miscFilters.Clear();
				rimFilters.Clear();
				// Rim-light filters are moved ahead of all other filters, whatever their component
				// order.
				foreach(var filterComp in layer.GetComponents<LayerEffectFilter_Base>()){
					if(filterComp as LayerEffectFilterRimlight) {
						rimFilters.Add(filterComp);
					} else {
						miscFilters.Add(filterComp);
					}
				}

				sortedFilters.Clear();
				sortedFilters.AddRange(rimFilters);
				sortedFilters.AddRange(miscFilters);
				foreach(var filterComp in sortedFilters){
					foreach(var pass in filterComp.GetFilterPasses()){
						pass(drawLayersBuffer, layerRtDescriptor, fromRtId, toRtId);
						swapRts();
					}
				}
				var subLayerComp = layer.GetComponent<LayerEffectFilterComp_Base>();
				if(subLayerComp){
					// A comp component takes over compositing and receives the composite function
					// to call with the final result.
					subLayerComp.CustomCompPass(drawLayersBuffer, compositeLayerRtOverPrevious, fromRtId);
					hasHandledCompLogic = true;
				}
			}
			if(!hasHandledCompLogic){
				compositeLayerRtOverPrevious(fromRtId, layer);
			}
			
			drawLayersBuffer.ReleaseTemporaryRT(pingpongLayerRtId);
		}

		void drawRenderer(ref DisplayListArtLayer entry){
			Renderer curRenderer = entry.renderer;
			for(int j=0; j<curRenderer.sharedMaterials.Length; j++) {
				drawLayersBuffer.DrawRenderer(curRenderer, curRenderer.sharedMaterials[j], j);
			}
		}


		// Tells shaders the padded target size.
		drawLayersBuffer.SetGlobalVector("LE_resolution", new Vector4(rtW, rtH, 0, 0));

		// The base composite with a null settings object, cleared to transparent; every later draw
		// lands here or in a sublayer above it.
		setupNewSubLayerComposite(null);
		// The outline mask is cleared to black for this buffer and lives only until the final
		// blit.
		if (allowOutlines) {
			drawLayersBuffer.GetTemporaryRT(LayerEffectRenderer.outlineMaskRtId, layerRtDescriptor,
				FilterMode.Bilinear);
			drawLayersBuffer.SetRenderTarget(LayerEffectRenderer.outlineMaskRtId); //clear outline mask
			drawLayersBuffer.ClearRenderTarget(true, true, Color.black);		
		}
		List<DisplayListEntry> curMusterList = displayList;
		foreach(DisplayListEntry entry in curMusterList){

			if (entry is DisplayListArtLayer artLayer) {


				DisplayListArtLayer curRendererEntry = (DisplayListArtLayer)entry;
				if(curRendererEntry.renderer && curRendererEntry.renderer.sharedMaterial){
					LayerEffectSettings layerEffectSettings = curRendererEntry.renderer.gameObject.GetComponent<LayerEffectSettings>();
					Camera srcCam = (layerEffectSettings && layerEffectSettings.customCamera) ? layerEffectSettings.customCamera : myCam;
					// Projection and offsets are recomputed for each layer, because a layer may
					// name its own camera.
					overrideCameraCullingMatrix(srcCam);
					Vector2 wiggleOff = Vector2.zero;
					LayerEffectWiggle myWiggler = curRendererEntry.renderer.gameObject.GetComponent<LayerEffectWiggle>();
					if (myWiggler){
						wiggleOff = myWiggler.getCurrentWiggleOff();
					}

					// Translation is applied first, in world units, then the view, then the zoom
					// in camera space.
					Matrix4x4 zoomMatrix = Matrix4x4.Scale(new Vector3(resistantZoom, resistantZoom, resistantZoom));
					zoomMatrix *= oldViewMatrix;
					if (curRendererEntry.isShotContent)
						zoomMatrix *= Matrix4x4.Translate(new Vector3(cameraWiggle.x + wiggleOff.x, cameraWiggle.y + wiggleOff.y, 0));
					drawLayersBuffer.SetViewMatrix(zoomMatrix);

					//draw to art layer
					bool needsTempArtRt = false;
					if(layerEffectSettings){
						if (layerEffectSettings.blendMode != LayerEffectBlendMode.Normal){
							needsTempArtRt = true;
						}
						if (layerEffectSettings.tintColor != Color.white){
							needsTempArtRt = true;
						}
						if (layerEffectSettings.opacity < 1f){
							needsTempArtRt = true;
						}
					}
					foreach(var filter in curRendererEntry.renderer.gameObject.GetComponents<LayerEffectFilter_Base>()){
						if(filter.VisibleThisFrame()) {
							needsTempArtRt = true;
							break;
						}
					}
					if(curRendererEntry.renderer.gameObject.GetComponent<LayerEffectFlicker>() != null){
						needsTempArtRt = true;
					}
						

					if (needsTempArtRt){
						drawLayersBuffer.GetTemporaryRT(tempArtLayerRtId, layerRtDescriptor, FilterMode.Bilinear);
						clearCompositingRendertarget(tempArtLayerRtId, 
								layerEffectSettings ? layerEffectSettings.blendMode : LayerEffectBlendMode.Normal);
						drawRenderer(ref curRendererEntry); //draw art layer to temp RT

						applyPostEffects(curRendererEntry.renderer.gameObject, tempArtLayerRtId); //composite it onto the last render target with post effects

						drawLayersBuffer.ReleaseTemporaryRT(tempArtLayerRtId);
					} else {
						drawLayersBuffer.SetRenderTarget(currentCompositorRtId);
						drawRenderer(ref curRendererEntry); //draw art layer up a renderTexture
					}
				}
			} else if (entry is DisplayListGrabLayer grabLayer) {
				GrabEffectSettingsBase grabEffectSettingsBase = grabLayer.grabEffectSettingsBase;
				drawLayersBuffer.GetTemporaryRT(tempArtLayerRtId, layerRtDescriptor, FilterMode.Bilinear);
				drawLayersBuffer.Blit(tempArtLayerRtId, currentCompositorRtId, grabEffectSettingsBase.getBlendMaterial());
				drawLayersBuffer.ReleaseTemporaryRT(tempArtLayerRtId);
             
			} else if (entry is DisplayListPseudograbLayer pseudoGrabLayer) {
				var pseudograbEffectSettings = pseudoGrabLayer.pseudograbEffectSettingsBase;
				if (pseudograbEffectSettings.VisibleThisFrame()) {
					drawLayersBuffer.GetTemporaryRT(tempArtLayerRtId, layerRtDescriptor, FilterMode.Bilinear);
					// Non-generative effects start from a copy of the composite so far; generative
					// ones skip the copy and start from the fresh temporary target.
					if (!pseudoGrabLayer.isGenerative) {
						drawLayersBuffer.Blit(currentCompositorRtId, tempArtLayerRtId,
							blitMaterial); //flip grab so pingpongs become viable
					}
					applyPostEffects(pseudoGrabLayer.transform.gameObject, tempArtLayerRtId);
					drawLayersBuffer.ReleaseTemporaryRT(tempArtLayerRtId);
				}
			} else if (entry is DisplayListSubLayer subLayer) {
				var sublayerEffectSettings = subLayer.sublayerEffectSettings;
				// Everything up to the matching end marker draws into the new target.
				setupNewSubLayerComposite(sublayerEffectSettings);
			} else if (entry is DisplayListEndSublayer) {
				// Filters the finished sublayer and blends it onto the enclosing target.
				closeSubLayer();
			}
		}
		drawLayersBuffer.SetGlobalInt("LE_flipY", 0);
		// The screenshot is exactly the crop size, so the aspect factors are 1 and the frame is
		// opaque.
		if (screenshotMode) {
			RenderTextureDescriptor loadingScreenTex;
			loadingScreenTex = new RenderTextureDescriptor();
			loadingScreenTex.width = croppedResolutionW;
			loadingScreenTex.height = croppedResolutionH;
			loadingScreenTex.depthBufferBits = 0;
			loadingScreenTex.msaaSamples = 1;
			loadingScreenTex.dimension = TextureDimension.Tex2D;
			loadingScreenTex.autoGenerateMips = false;
			loadingScreenTex.useMipMap = false;
			loadingScreenTex.colorFormat = RenderTextureFormat.Default;
			loadingScreenTex.volumeDepth = 1;
			if (loadingScreenEstablishingScreenshot){
				loadingScreenEstablishingScreenshot.Release();
			}
			loadingScreenEstablishingScreenshot = new RenderTexture(loadingScreenTex);
			drawLayersBuffer.SetGlobalVector("LE_margin", new Vector4(visibleFracW, visibleFracH, 1, 1));
			drawLayersBuffer.SetGlobalFloat("LE_alpha", 1f);
			drawLayersBuffer.Blit(currentCompositorRtId, loadingScreenEstablishingScreenshot, frameCropMaterial);
		} else {
			// Timeline-controlled views fade in by their blend value, except the first shot drawn
			// this frame, which is always opaque.
			float targetAlpha = camView.currentBlend;
			if(!camView.timelineControlledView) targetAlpha = 1;
			if (shotsDrawnThisFrame == 0) targetAlpha = 1f; //nothing behind this one for it to blend against

			drawLayersBuffer.SetGlobalVector("LE_margin", new Vector4(visibleFracW, visibleFracH, aspectFracW, aspectFracH));
			drawLayersBuffer.SetGlobalFloat("LE_alpha", targetAlpha);
			drawLayersBuffer.Blit(currentCompositorRtId, BuiltinRenderTextureType.CameraTarget, frameCropMaterial);
		}
		drawLayersBuffer.ReleaseTemporaryRT(currentCompositorRtId);
		if (allowOutlines) {
			drawLayersBuffer.ReleaseTemporaryRT(LayerEffectRenderer.outlineMaskRtId);
		}

		// Screenshot mode executes the buffer immediately instead of waiting for the camera to
		// render.
		if(screenshotMode){
			Graphics.ExecuteCommandBuffer(drawLayersBuffer);
		}
	}

	/// <summary>
	/// Recomputes sizes only when the pixel size changed and reports whether it did. At 1920×1080
	/// the crop stays 1920×1080, margins are 90, and targets are 2100×1260. At 2560×1080 the crop
	/// is 1920×1080 and aspectFracW is 1.333.
	/// </summary>
	bool checkForResolutionChange(){
		int fullW = myCam.pixelWidth;
		int fullH = myCam.pixelHeight;
		if (lastKnownResolutionW != fullW || lastKnownResolutionH != fullH) {
			lastKnownResolutionW = fullW;
			lastKnownResolutionH = fullH;

			float fullAspect = ((float)fullW)/((float)fullH);
			//fit our 16:9 crop to the bigger screen dimension, then cut off the rest.
			const float targetAspect = 16f/9f;
			if(fullAspect > targetAspect){
				croppedResolutionH = fullH;
				croppedResolutionW = (int)(fullH/9f*16f);
				fittingVertically = true;
			} else {
				croppedResolutionW = fullW;
				croppedResolutionH = (int)(fullW/16f*9f);
				fittingVertically = false;
			}
			curMarginW = Mathf.CeilToInt(croppedResolutionW*marginMultW);
			curMarginH = Mathf.CeilToInt(croppedResolutionH*marginMultH);
			rtW = croppedResolutionW + curMarginW*2;
			rtH = croppedResolutionH + curMarginH*2;

			this.aspectFracW = ((float)fullW)/((float)croppedResolutionW);
			this.aspectFracH = ((float)fullH)/((float)croppedResolutionH);
			this.visibleFracW = ((float)croppedResolutionW)/((float)rtW);
			this.visibleFracH = ((float)croppedResolutionH)/((float)rtH);

			return true;
		}
		return false;
	}
	/// <summary>
	/// Fills in missing references lazily; the view comes from the shot root.
	/// </summary>
	void setupIfNecessary(){
		if (!myCam) {
			myCam = this.GetComponent<Camera>();
		}
		if (!camController){
			camController = this.GetComponent<Scr_CamController>();
		}
		if (!camView){
			camView = getLocalHierarchyRoot().GetComponent<View>();
		}
	}

	/// <summary>
	/// Skips faded-out timeline shots entirely, without drawing or counting them. Otherwise it
	/// rebuilds the buffer, building the display list when asked or when none exists yet, and
	/// claims the next depth slot.
	/// </summary>
	public void checkForChanges(bool regenerateDisplayList){
		setupIfNecessary();
		if(camView.currentBlend <= 0f && camView.timelineControlledView){
			clearOldBuffer();
			return;
		}

		checkForResolutionChange();

		generateCommandbuffer(regenerateDisplayList || displayList == null, false);
		// Later shots get a higher depth and so draw on top, unless the controller sets an
		// override other than −1.
		myCam.depth = shotsDrawnThisFrame;
		if (camController.depthOverride != -1f){
			myCam.depth = camController.depthOverride;
		}
		shotsDrawnThisFrame++;

	}

	void Start() {
		debugLog("start (doing nothing)");
	}

	/// <summary>
	/// Every Update resets the shared counter, and all Updates run before any LateUpdate, so the
	/// counting happens in LateUpdate order.
	/// </summary>
	void Update() {
		shotsDrawnThisFrame = 0;
	}

	void LateUpdate() {
		
		// Mirrors camera toggles into the active list, since enabling a camera does not trigger
		// OnEnable here.
		if(myCam.enabled != cameraWasActive) {
			UpdateActiveList(myCam.enabled);
			cameraWasActive = myCam.enabled;
		}

		if(!myCam.enabled) return;

		// The buffer is rebuilt every frame to pick up motion, but the display list is kept;
		// hierarchy changes need refreshActiveShots or re-enabling.
		checkForChanges(false);
	}
}
