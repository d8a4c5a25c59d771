/*
 * Captures gameplay screenshots and turns them into share previews and native share requests.
 * PaparazzoController renders a chosen camera into one of two ScreenshotData buffers, either at
 * once or after a randomized delay counted in Update. ScreenshotData copies its render texture
 * into a readable Texture2D when it is fetched. ShareItemRenderer puts that texture into an icon,
 * fills in labels and builds the share text for the screenshot's type. SharePanel and SharePreview
 * fill an icon from a buffer; sharing writes the icon's texture to a PNG in persistent storage and
 * passes the path and text to the Android share intent. SharePreview also runs an open, hold,
 * shrink animation and dispatches "complete" once after the hold.
 */
using UnityEngine;
using UnityEngine.UI;

using branoren;
using System.Collections.Generic;
using System.IO;

using Prime31;

namespace galveLix {

	/// <summary>
	/// Owns the screenshot buffers and the cameras found under it. activate selects a buffer and
	/// either shoots now or arms the timer that Update polls.
	/// </summary>
	public class PaparazzoController : MonoBehaviour {

		private const int width = 1024;
		private const int height = 768;
		/// <summary>
		/// Number of ScreenshotData buffers made in Start; activate and getScreenshotByIndex accept
		/// indices 0 and 1.
		/// </summary>
		private const int _count = 2;

		private ScreenshotData _screenShotCurrent;
		private Camera _cameraCurrent;
		private List<ScreenshotData> _screenShotList = new List<ScreenshotData>();
		private List<Camera> _cameraList = new List<Camera>();

		/// <summary>
		/// -1 means no delayed shot is pending. Any other value is the seconds elapsed since
		/// activate armed the timer.
		/// </summary>
		private float _counter = -1;
		private float _delay;

		// ======================================================
		// GETTER // SETTER
		// ======================================================

		public ScreenshotData getScreenshotByIndex(int index) {

			// The render texture is copied into the Texture2D on every call, so the returned
			// texture shows the latest picture rendered into this buffer.
			_screenShotList[index].readPixels();
			return _screenShotList[index];
		}

		// ======================================================
		// FUNCTION
		// ======================================================

		public void activate(
			float delay,
			int index,
			ScreenshotData.Type type,
			string vehicleName = "",
			Camera camera = null) {
			
			Console.trace("PaparazzoController::activate(): " + delay + ", " + index);

			// Type and vehicleName are stored on the buffer now, even for delayed shots, so
			// ShareItemRenderer later knows how to label it.
			_screenShotCurrent = _screenShotList[index];
			_screenShotCurrent.type = type;
			_screenShotCurrent.vehicleName = vehicleName;
			
			// When shooting at once, a random camera is chosen and aimed only if none was passed.
			// A camera that is passed in is rendered as it is, without activating or aiming it.
			if (delay == 0) {

				if(camera == null)
					chooseCamera();
				else
					_cameraCurrent = camera;
				
				makePicture();
			}
			else {

				// delay adds some non sequential motion
				_cameraCurrent = camera;
				// The wait grows by a random 0 to 1.25 s; delay 1 gives a shot between 1 and 2.25
				// s later. A null camera here is resolved in Update when the timer fires.
				_delay = delay + Random.value * 1.25f;
				_counter = 0;
			}
		}

		/// <summary>
		/// Picks a random child camera, activates it and turns it toward the player, so at least
		/// one ScreenShot_ camera must exist.
		/// </summary>
		private void chooseCamera() {
			
			var player = GalveLix.instance.player;
			// The integer Random.Range excludes its upper bound, so id stays between 0 and Count -
			// 1.
			var id = Random.Range(0, _cameraList.Count);
			
			_cameraCurrent = _cameraList[id];
			_cameraCurrent.gameObject.SetActive(true);
			_cameraCurrent.transform.LookAt(player.transform, Vector3.up);
		}
		
		private void makePicture() {

			// Renders one frame by hand into the buffer's render texture, then detaches it so the
			// camera no longer draws into the buffer, then deactivates the camera.
			_cameraCurrent.targetTexture = _screenShotCurrent.renderTexture;
			_cameraCurrent.Render();
			_cameraCurrent.targetTexture = null;
			
			_cameraCurrent.gameObject.SetActive(false);
		}

		// ======================================================
		// MONOBEHAVIOUR
		// ======================================================
		
		public void Start() {

			// Collects cameras from children named ScreenShot_1, ScreenShot_2 and so on, stopping
			// at the first missing number; a gap hides any later ones.
			for(int i = 1; transform.FindChild("ScreenShot_" + i); i++) {

				var it = transform.FindChild("ScreenShot_" + i);
				var cmr = it.GetComponent<Camera>();
				
				_cameraList.Add(cmr);
			}

			// Each buffer is created at 1024 by 768.
			for(int i = 0; i < _count; i++) {

				var screenshotData = new ScreenshotData(width, height);
				_screenShotList.Add(screenshotData);
			}
		}

		public void Update() {

			// Only runs the timer while a shot is pending. Firing resets _counter to -1, so each
			// activate produces one picture.
			if(_counter != -1) {

				if(_counter > _delay) {

					if(_cameraCurrent == null)
						chooseCamera();				
					makePicture();				
					_counter = -1;
				}
				else {

					_counter += Time.deltaTime;
				}
			}
		}
	}

	/// <summary>
	/// A screenshot slot: a render target for the camera, a CPU-readable copy of it, and the
	/// metadata used to label and describe the share.
	/// </summary>
	public class ScreenshotData {

		public enum Type {

			None,
			Common,
			Vehicle,
			Distance,
			Speed
		}

		public Type type;
		public string vehicleName = "";

		private RenderTexture _renderTexture;
		private Texture2D _texture;

		public ScreenshotData(int width, int height) {

			// The render texture gets a 16-bit depth buffer. The Texture2D is RGB24 with no
			// mipmaps and the same size, so readPixels copies the whole frame.
			_renderTexture = new RenderTexture(width, height, 16);
			_texture = new Texture2D(width, height, TextureFormat.RGB24, false);
		}

		public RenderTexture renderTexture {

			get { return _renderTexture; }
		}

		public Texture2D texture {

			get { return _texture; }
		}

		public void readPixels() {

			// ReadPixels reads from the active render target, so the buffer's texture is made
			// active first and cleared afterwards. Apply uploads the copied pixels.
			RenderTexture.active = _renderTexture;
			_texture.ReadPixels(new Rect(0, 0, _texture.width, _texture.height), 0, 0);
			_texture.Apply();
			
			RenderTexture.active = null;
		}
	}

	// ======================================================
	// SHARE MENU BAR
	// ======================================================

	public class ShareImageComposer : MonoBehaviour {

		private Transform titlePanelTransform;
		private Transform vehiclePanelTransform;
		private Transform leaderboardTransform;
		private Transform presentationTransform;
		
		private Text vehicleText;
		private Image image;

		// ======================================================
		// FUNCTIONS
		// ======================================================

		public void init(string vehicleName, Camera camera, bool showTitle) {

			// Binds the title and vehicle panels and sets the vehicle text from the localized key
			// "vehicle_" plus the vehicle name.
			titlePanelTransform = transform.FindChild("TitlePanel");
			vehiclePanelTransform = transform.FindChild("VehiclePanel");

			var contentLayout = vehiclePanelTransform.FindChild("ContentLayout");
			var vehicleTextTransform = contentLayout.FindChild("Text");
			this.vehicleText = vehicleTextTransform.GetComponent<Text>();
			this.vehicleText.text = LocaleManager.getString("vehicle_" + vehicleName);
		}

		// ======================================================
		// MONOBEHAVIOUR
		// ======================================================

		public void Start() {

			// Caches the canvas children and then deactivates the object, so the composer starts
			// hidden.
			var canvasTransform = transform.FindChild("ComposerCanvas");

			leaderboardTransform = canvasTransform.FindChild("Leaderboard");
			presentationTransform = canvasTransform.FindChild("Presentation");

			var imageTransform = canvasTransform.FindChild("Image");
			image = imageTransform.GetComponent<Image>();
			
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// One share icon. setItem fills its image, label, description and share text from a
	/// ScreenshotData, and Update fades the image in.
	/// </summary>
	public class ShareItemRenderer : MonoBehaviour {

		private string _shareText;
		private float _x;
		private float _delay;
		private RawImage _image;

		// ======================================================
		// GETTER // SETTER
		// ======================================================

		public string label {

			// Reads and writes the "Text" child directly, so the label is whatever the UI text
			// currently shows.
			get {

				var textTransform = transform.FindChild("Text");
				var text = textTransform.GetComponent<Text>();
				return text.text;
			}

			set {

				var textTransform = transform.FindChild("Text");
				var text = textTransform.GetComponent<Text>();
				text.text = value;
			}
		}

		public string description {

			set {

				var textTransform = transform.FindChild("DescText");
				var text = textTransform.GetComponent<Text>();
				text.text = value;
			}
		}

		/// <summary>
		/// Built by setItem from a localized mail template. It stays null until setItem has handled
		/// a type other than None.
		/// </summary>
		public string shareText {

			get { return _shareText; }
		}
						
		// ======================================================
		// FUNCTIONS
		// ======================================================

		public void setItem(Texture2D texture, ScreenshotData screenshotData) {

			var text = transform.FindChild("Text");
			var descText = transform.FindChild("DescText");
			
			// disable all
			if (screenshotData.type == ScreenshotData.Type.None) {
				
				// Type None hides the whole icon; the image below is still assigned.
				gameObject.SetActive(false);
			}
			// commom
			else {
				
				gameObject.SetActive(true);
				
				// The stored distance is divided by 100 for display and share text; 12345 becomes
				// 123.45.
				var distance = SocialDecorator.instance.distance / 100f;
				var speed = SocialDecorator.convertScoreToSpeed(SocialDecorator.instance.speed);
				
				Console.trace("SocialDecorator.instance.score = " + SocialDecorator.instance.distance);
				Console.trace("distance = " + distance);
				Console.trace("SocialDecorator.instance.speed = " + SocialDecorator.instance.speed);
				Console.trace("speed = " + speed);

				switch(screenshotData.type) {

					case ScreenshotData.Type.Common:	
						
						text.gameObject.SetActive(false);
						descText.gameObject.SetActive(true);
						label = "";
						description = NumberFormatter.format(distance) + " " + LocaleManager.getString("interface_km");

						var mailCommon = LocaleManager.getString("mail_common") + "\nhttp://racing-game.example/";
						// The localized template receives distance as {0} and speed as {1}; the
						// template decides which of them appear.
						_shareText = string.Format(mailCommon, distance, speed);
						break;
					
					case ScreenshotData.Type.Vehicle:	
						
						text.gameObject.SetActive(false);
						descText.gameObject.SetActive(true);

						var vehicleLabel = LocaleManager.getString("vehicle_" + screenshotData.vehicleName);
						// The vehicle name is split at its last space onto two lines, so "Red Fast
						// Car" becomes "Red Fast" over "Car". A name with no space is shown on one
						// line.
						var spaceIndex = vehicleLabel.LastIndexOf(" ");

						if(spaceIndex != -1) {

							var vehicleLabelPartA = vehicleLabel.Substring(0, spaceIndex);
							var vehicleLabelPartB = vehicleLabel.Substring(spaceIndex + 1);
							description = vehicleLabelPartA + "\n" + vehicleLabelPartB;
						}
						else {
							description = LocaleManager.getString("vehicle_" + screenshotData.vehicleName);
						}
						label = LocaleManager.getString("interface_new_vehicle");

						var mailNewVehicle = LocaleManager.getString("mail_new_vehicle") + "\nhttp://racing-game.example/";
						_shareText = string.Format(mailNewVehicle, screenshotData.vehicleName);
						break;
					
					case ScreenshotData.Type.Speed:		
						
						text.gameObject.SetActive(false);
						descText.gameObject.SetActive(true);
						label = LocaleManager.getString("interface_new_speed");
						// The description repeats the label's text above the formatted speed.
						description = LocaleManager.getString("interface_new_speed") + "\n" + NumberFormatter.format(speed) + " " + LocaleManager.getString("interface_kmh");

						var mailNewSpeed = LocaleManager.getString("mail_new_speed") + "\nhttp://racing-game.example/";
						_shareText = string.Format(mailNewSpeed, speed);
						break;
					
					case ScreenshotData.Type.Distance:	
						
						text.gameObject.SetActive(false);
						descText.gameObject.SetActive(true);
						label = LocaleManager.getString("interface_new_top");
						description = LocaleManager.getString("interface_new_top") + "\n" + NumberFormatter.format(distance) + " " + LocaleManager.getString("interface_km");

						var mailNewTop = LocaleManager.getString("mail_new_top") + "\nhttp://racing-game.example/";
						_shareText = string.Format(mailNewTop, distance);
						break;
				}
			}

			// image
			var color = Color.white;
			// The image starts fully transparent; Update then fades it in.
			color.a = 0;

			var img = transform.FindChild("RawImage").GetComponent<RawImage>();
			img.color = color;
			img.texture = texture;
		}

		// ======================================================
		// MONOBEHAVIOUR
		// ======================================================

		public void Awake() {

			_image = transform.FindChild("RawImage").GetComponent<RawImage>();
		}

		public void Update() {

			var color = _image.color;
			// Alpha rises by 1 per second and is clamped at 1, so the fade-in takes about one
			// second after setItem.
			color.a = Mathf.Clamp01(color.a + 1 * Time.deltaTime);
			_image.color = color;
		}
	}

	/// <summary>
	/// Share panel. open schedules filling Icon_1 from the screenshot index passed in data, and the
	/// share button sends Icon_1 to the native share.
	/// </summary>
	public class SharePanel : MenuPanel {

		private int _index;

		// ======================================================
		// OVERWRITE
		// ======================================================

		public override void close() {

			base.close();

			// Cancels a pending fill so closing soon after opening doesn't update the icon.
			if(IsInvoking("nativeShareInvoke")) {
				CancelInvoke("nativeShareInvoke");
			}
		}

		// ======================================================
		// OVERWRITE
		// ======================================================

		public override void open(float delay = 0, Dictionary<string, System.Object> data = null) {
			
			base.open(delay, data);
			// data must contain "index" boxed as an int; a null dictionary, a missing key or
			// another type throws here.
			_index = (int) data["index"];

			Console.warning("delay = " + delay + " - " + _index);

			// close requisition
			if(IsInvoking("nativeShareInvoke") == false) {
				// The fill runs 0.25 s after opening. It is not rescheduled while one is already
				// pending.
				Invoke("nativeShareInvoke", 0.25f);
			}
		}

		// ======================================================
		// FUNCTIONS
		// ======================================================

		private void nativeShareInvoke() {

			var paparazzo = GalveLix.instance.paparazzo;
			// The stored index picks the screenshot buffer, which is always shown in Icon_1.
			setItem(1, paparazzo.getScreenshotByIndex(_index));
		}

		public void setItem(int index, ScreenshotData screenshotData) {

			// The icon is looked up as "Icon_" plus the index and must carry a ShareItemRenderer.
			var shareItemRendererTransform = layoutTransform.FindChild("Icon_" + index);
			var shareItemRenderer = shareItemRendererTransform.GetComponent<ShareItemRenderer>();

			Console.warning("setItem(): " + screenshotData.type);
			shareItemRenderer.setItem(screenshotData.texture, screenshotData);
		}

		public void shareItem(Transform iconTransform) {

			Console.trace("shareItem(): " + iconTransform.name);

			var shareItemRenderer = iconTransform.GetComponent<ShareItemRenderer>();
			var rawImageTransform = iconTransform.FindChild("RawImage");
			var rawImage = rawImageTransform.GetComponent<RawImage>();

			// concat path
			var filename = "ShareScreenShot.png";
			// The RawImage must hold a Texture2D, as setItem assigns; otherwise the cast gives
			// null and EncodeToPNG throws.
			var texture = rawImage.texture as Texture2D;
			
			var path = Application.persistentDataPath + "/" + filename;
			var pngShot = texture.EncodeToPNG();
			
			// FileMode.Create overwrites the same file on each share. Closing the writer also
			// closes the stream, so the PNG is complete before the share intent reads it.
			var fs = File.Open(path, FileMode.Create);
			var bw = new BinaryWriter(fs);
			bw.Write(pngShot);
			bw.Close();
			
			AnalyticsDecorator.instance.shareSendClick();

			Console.trace("shareText = " + shareItemRenderer.shareText);
			// Sends the share text, a subject made of a fixed prefix and the icon's label, the
			// label, and the PNG path to the Android share intent.
			EtceteraAndroid.shareWithNativeShareIntent(
				shareItemRenderer.shareText, 
				"Out of Brakes " + shareItemRenderer.label, 
				shareItemRenderer.label, 
				path);
		}

		// ======================================================
		// UI EVENT HANDLERS
		// ======================================================

		public void closeButtonClick() {

			Console.trace("closeButtonClick()");
			
			// Like the other handlers, this acts only when invalidateEvent() returns true.
			if(invalidateEvent() == false)
				return;
				
			mainMenu.buttonClick.Play();
			mainMenu.closePanel(true);
		}

		public void shareButtonClick() {
			
			Console.trace("shareButtonClick()");

			if(invalidateEvent() == false)
				return;

			mainMenu.buttonClick.Play();
			// Always shares Icon_1, the icon that nativeShareInvoke fills.
			shareItem(layoutTransform.FindChild("Icon_1"));
		}
	}

	public class ShareButton : MonoBehaviour {

		private Transform _iconAndroidTransform;
		private Transform _iconIOSTransform;

		// ======================================================
		// GETTER // SETTER
		// ======================================================

		public ElementAccentuator accenuator {
			
			// Reading this property also shows the icon for the current platform and hides the
			// other. It returns the ElementAccentuator of the icon left visible.
			get {

				var android = transform.FindChild("AndroidIcon");
				var ios = transform.FindChild("IOSIcon");
				
				android.gameObject.SetActive(Application.platform == RuntimePlatform.Android);
				ios.gameObject.SetActive(Application.platform != RuntimePlatform.Android);
				
				if(Application.platform == RuntimePlatform.Android)	return android.GetComponent<ElementAccentuator>();
				else												return ios.GetComponent<ElementAccentuator>();
			}
		}

		public bool interactable {

			set {
					
				// Also shows the "Disabled" overlay on both icons when false. It relies on Awake
				// having cached the icon transforms.
				var btn = transform.GetComponent<Button>();
				btn.interactable = value;

				_iconAndroidTransform.FindChild("Disabled").gameObject.SetActive(!value);
				_iconIOSTransform.FindChild("Disabled").gameObject.SetActive(!value);
			}
		}

		// ======================================================
		// MONOBEHAVIOUR
		// ======================================================

		public void Awake() {

			_iconAndroidTransform = transform.FindChild("AndroidIcon");
			_iconIOSTransform = transform.FindChild("IOSIcon");
		}

		public void Start() {

			// Both icons are hidden first, then exactly one is shown: Android's on Android and the
			// iOS icon on every other platform.
			_iconAndroidTransform.gameObject.SetActive(false);
			_iconIOSTransform.gameObject.SetActive(false);

			if(Application.platform == RuntimePlatform.Android) {

				_iconAndroidTransform.gameObject.SetActive(true);
			}
			else {

				_iconIOSTransform.gameObject.SetActive(true);
			}
		}
	}

	public class ShareMenuBar : MenuBar {
	}

	/// <summary>
	/// Pop-up screenshot preview. It grows vertically, holds for two seconds, dispatches
	/// "complete", then shrinks while moving toward a fixed corner and deactivates itself.
	/// </summary>
	public class SharePreview : MonoBehaviourDispatcher {

		protected Transform layoutTransform;
		
		private Vector3 _fromPosition;
		private Vector3 _destPosition;
		private float _lerpScaleIncrement;
		private float _lerpScale;
		private float _lerpMovementDirection;
		private float _lerpMovementIncrement;
		private float _lerpMovement;
		private float _delay;
		private bool _isOpened;

		// ======================================================
		// FUNCTIONS
		// ======================================================

		public void setItem(int index, ScreenshotData screenshotData) {

			Console.trace("screenshotData = " + screenshotData.type);
			
			// The icon is found by name under ContentLayout, which OnEnable binds, so this needs
			// OnEnable to have run first.
			var shareItemRendererTransform = layoutTransform.FindChild("Icon_" + index);
			var shareItemRenderer = shareItemRendererTransform.GetComponent<ShareItemRenderer>();
			shareItemRenderer.setItem(screenshotData.texture, screenshotData);
		}

		// ======================================================
		// EVENT HANLDER
		// ======================================================

		public void screenShotPreviewClick() {
			
			if(MenuPanel.invalidateEvent() == false)
				return;
			
			// A click on the preview shares the share panel's Icon_1, not the preview's own icon.
			GalveLix.instance.mainMenu.sharePanel.shareItem(layoutTransform.FindChild("Icon_1"));
		}

		// ======================================================
		// FUNCTIONS
		// ======================================================

		public void show() {

			// Resets the animation state and collapses the y scale to 0 before activating.
			// Activation triggers OnEnable, which loads the screenshot.
			_lerpMovementDirection = -512;
			_lerpMovementIncrement = 2.5f;
			_lerpScaleIncrement = 3;
			_lerpScale = 0;
			_isOpened = false;
			
			_fromPosition = transform.localPosition;
			// The preview moves from wherever it sat when shown toward a fixed local position.
			_destPosition = new Vector3(-250, -500, 0);
			transform.localScale = new Vector3(1, 0, 1);

			GalveLix.instance.soundManager.sharePreview.Play();

			gameObject.SetActive(true);
		}

		public void hide() {}

		// ======================================================
		// MONOBEHAVIOUR
		// ======================================================

		public void OnEnable() {

			// Each enable refills Icon_1 from buffer 0, re-reading its pixels.
			layoutTransform = transform.FindChild("ContentLayout");

			var paparazzo = GalveLix.instance.paparazzo;
			setItem(1, paparazzo.getScreenshotByIndex(0));
		}

		public void Update() {

			if(!_isOpened) {
				
				// increasing scale
				_lerpScale = Mathf.Clamp01(_lerpScale + _lerpScaleIncrement * Time.deltaTime);
				
				// The y scale follows the square of a clamped progress value that rises 3 per
				// second, so it opens in about 0.33 s, easing in.
				var scale = transform.localScale;
				scale.y = Mathf.Pow(_lerpScale, 2);

				// The exact comparison works because Clamp01 stops progress at 1 and 1 squared is
				// 1. This starts the two-second hold.
				if(scale.y == 1) {
					
					_lerpMovement = 0;
					_delay = 2;
					_isOpened = true;
				}
				
				transform.localScale = scale;
			}
			else {

				if(_delay > 0) {

					// Setting _delay to -1 after the dispatch keeps "complete" from firing again;
					// while _delay is still positive, the shrink phase is skipped.
					_delay = Mathf.Clamp(_delay - Time.deltaTime, 0, 200);

					if(_delay == 0) {

						_delay = -1;
						dispatchEvent(new CustomEvent("complete", null));
					}

					return;
				}

				// increasing movement
				_lerpMovement = Mathf.Clamp01(_lerpMovement + 1 * Time.deltaTime);		
				
				// Movement progresses 1 per second, so the trip to _destPosition takes about one
				// second.
				var pos = Vector3.Lerp(_fromPosition, _destPosition, _lerpMovement);
				
				var scale = transform.localScale;
				// Both axes shrink at 1.75 per second and reach 0 after about 0.57 s, before the
				// movement ends.
				scale.x = Mathf.Clamp01(scale.x - 1.75f * Time.deltaTime);
				scale.y = Mathf.Clamp01(scale.y - 1.75f * Time.deltaTime);

				// At the end the object deactivates and returns to its starting position, so the
				// next show begins from the same spot.
				if(_lerpMovement == 1) {
					gameObject.SetActive(false);
					pos = _fromPosition;
				}
				
				transform.localPosition = pos;
				transform.localScale = scale;
			}
		}
	}
}
