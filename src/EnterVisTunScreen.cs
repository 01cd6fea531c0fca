/*
 * Opens the visual tuning entry screen and places three selector plates over the car. It switches
 * the camera to the tuning-entry pose, then projects three scene locators to screen space and
 * converts each point into the canvas's local units. Choosing a plate either hands off to the
 * tuning screen in the matching section, or shows a setup window when a specific Android package
 * is not found and the language is Russian. The setup window's two buttons either open an external
 * page or just dismiss it.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class EnterVisTunScreen : RT_UIBaseScreen
{
	public GameObject SetupRTGameWindow;
	public RectTransform SpoilerPlate;
	public RectTransform SuspensionPlate;
	public RectTransform DisksPlate;
	
	protected override void Build()
	{
		ArrayNameInLocaliz = "EnterVisTunScreen";
		
		base.Build();
	}
	
	public override void Open()
	{
		// Build runs on every open, so the labels are re-localized each time; base.Open then finds
		// HasBuilded set and skips its own Build.
		Build();
		
		base.Open();
		
		UIC.CameraControl.ChangeCamera(ECameraType.EnterVisTunCamera);
		
		// The root of the plate hierarchy supplies the canvas size and scale used below to turn
		// screen pixels into canvas-local coordinates.
		RectTransform SelectorsRootRTF = SpoilerPlate.transform.root.gameObject.GetComponent<RectTransform>();
		Camera MainCam = GameObject.Find("Main Camera").GetComponent<Camera>();
		
		// Plates and locators pair by index: 0 is the spoiler, 1 is suspension at the front-left
		// tire and 2 is disks at the rear-left tire.
		RectTransform[] ButtonsUp = {SpoilerPlate, SuspensionPlate, DisksPlate};
		GameObject[] LocatorsObjects = 
		{
			GameObject.Find("spoiler_position"),
			GameObject.Find("TireFL"),
			GameObject.Find("TireRL")
		};
		
		for (int i = 0; i < 3; i++)
		{
			// Only the first plate is checked here; it is hidden and the other plates are still
			// positioned.
			if (i == 0 && GC.CarsLoader.GetCurrentCarDBInfo().Name == "Vesta" && GC.CarsLoader.GetVisTunData().BodyKitID > -1)
			{
				ButtonsUp[i].gameObject.SetActive(false);
				continue;
			}
			
			// A missing locator hides its plate; the later plates are still positioned.
			if (LocatorsObjects[i] == null)
			{
				ButtonsUp[i].gameObject.SetActive(false);
				continue;
			}

			Vector3 Pos = LocatorsObjects[i].transform.position;
			
			if (i == 0)
			{
				// Lifts the spoiler anchor 0.15 world units above its locator before projecting.
				Pos.y += 0.15f;
			}
			
			Vector3 PosOnScreen = MainCam.WorldToScreenPoint(Pos);
			
			// Keeps the spoiler plate at least 15% of the screen height below the top edge: at
			// 1080 pixels the margin is 162, so a projected y of 1000 is lowered to 918.
			if (i == 0 && (Screen.height - PosOnScreen.y) < Screen.height * 0.15f)
			{
				PosOnScreen.y = Screen.height - Screen.height * 0.15f;
			}
			
			// Subtracting half the canvas size, scaled to pixels, measures from the canvas center,
			// and dividing by the scale gives canvas units: a 1920x1080 canvas at scale 0.5 maps
			// screen point (480, 270) to (0, 0).
			Vector3 LocalizedPos = PosOnScreen - new Vector3(SelectorsRootRTF.sizeDelta.x / 2f, SelectorsRootRTF.sizeDelta.y / 2f, 0) * SelectorsRootRTF.lossyScale.x;
			LocalizedPos /= SelectorsRootRTF.lossyScale.x;
			
			// The canvas-space point is made relative to the plate's parent by removing the
			// parent's local offset.
			ButtonsUp[i].localPosition = LocalizedPos - ButtonsUp[i].parent.localPosition;
		}
		
		UIC.HideUOfferNotification();
	}

	protected override void Localize()
	{
		base.Localize();
	}
	
	/// <summary>
	/// The plate index maps to a section as index plus one. When the gate fails, this screen stays
	/// open and only the setup window appears.
	/// </summary>
	public void ChooseVisTunTypeHandler(int _type)
	{
		if (IsAppInstalled("com.balalaika.rt") || Localiz.Lang != Language.Russian)
		{		
			GameObject.FindObjectOfType<VisTunScreen>().SetMode((VisTunSectionE)(_type + 1));
			Close();
			UIC.SetReturnButtonState(ReturnFrom.VisTunScreen);
			UIC.VisTunUIC.Open();
		}
		else
		{
			SetupRTGameWindow.SetActive(true);
		}
	}
	
	public void RedirectToRT()
	{
		Application.OpenURL("https://vk.cc/84nZcP");
		SetupRTGameWindow.SetActive(false);
	}
	
	public void SetupLater()
	{
		SetupRTGameWindow.SetActive(false);
	}
	
	public override void Close()
	{	
		base.Close();
	}
	
	/// <summary>
	/// Asks the Android package manager for a launch intent for the bundle. A null result, or an
	/// exception from that one call, gives false; the earlier Java calls are outside the try.
	/// </summary>
	public static bool IsAppInstalled(string bundleID)
	{
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
		AndroidJavaObject launchIntent = null;
		
		try
		{
			launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);
		}
		catch (System.Exception e)
		{
			Debug.Log("exception" + e.Message);
		}
		
		if (launchIntent == null)
			return false;
		
		return true;
	}
}
