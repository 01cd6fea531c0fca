/*
 * Keeps one persistent object that checks network access, then refreshes ads and server info.
 * checkInternetConnection tries two synchronous checks against CheckURL and falls back to a WWW
 * request if both fail. It reports the result through its callback, and on success calls
 * AdControl.UpdateAd and CheckServerInfo. Init assigns the static instance that Awake uses to
 * destroy duplicates. Update counts down the ad restart timer and advances the shop timer each
 * frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

using System.Net;
using System.IO;

using System.Xml.Serialization;

public class ServerData
{
	public string ActualVersion;
	public int Discount;
	public int DiscountTime;
}

public class ExternalController : MonoBehaviour {

	//ADS

	public AdController AdControl;

	public static bool DataWasRequired = false;

	//ANALYTICS
	public AnalyticsController AnalyticsControl;

	public float AdRestartRaceTimer;

	private static ExternalController instance;

	public static ExternalController Instance
	{ 
		get {return instance;}
	}

	/// <summary>
	/// The address the connection check asks: the setting CONNECTION_CHECK_URL, else the code's own.
	/// </summary>
	public static string CheckURL = System.Environment.GetEnvironmentVariable("CONNECTION_CHECK_URL") ?? "http://www.google.com/";

	public IEnumerator checkInternetConnection(System.Action<bool> action)
	{
		yield return new WaitForEndOfFrame();

		// || stops at the first success, so CheckConnection runs only when opening a stream fails.
		if(HasConnection() || CheckConnection(CheckURL))
		{
			Debug.Log("CONNECTION TRUE");
			action(true);

			AdControl.UpdateAd();
			CheckServerInfo();
		}
		else
		{
			// Reached only when both synchronous checks failed. A null error here still counts as
			// connected.
			WWW www = new WWW(CheckURL);
			Debug.Log("checkInternetConnection 1");
			yield return www;
			Debug.Log("checkInternetConnection 2");

			if(www.error != null) 
			{
				Debug.Log("checkInternetConnection www.error " + www.error);
			    action(false);
			} 
			else 
			{
			    action(true);

			    AdControl.UpdateAd();
			    CheckServerInfo();
			}
		}
	}

	public static bool HasConnection()
	{
		try 
		{
			using (var client = new System.Net.WebClient())
			using (var stream = client.OpenRead(CheckURL))
			{
				return true;
			}
		}
		catch { return false;}
	}

	/// <summary>
	/// Returns true only for HTTP 200 within the 5000 ms timeout. Any exception, a timeout
	/// included, gives false.
	/// </summary>
	bool CheckConnection(string URL)
	{
		try
		{
			var request = (HttpWebRequest) WebRequest.Create(URL);
			request.Timeout = 5000;
			request.Credentials = CredentialCache.DefaultNetworkCredentials;
			
			var response = (HttpWebResponse) request.GetResponse();
			
			if (response.StatusCode == HttpStatusCode.OK)
				return true;
			else
				return false;
		}
		catch
		{
			return false;
		}
	}

	void Awake()
	{
		// instance is only set in Init, so a copy is destroyed here only after Init has run on
		// another object.
		if(instance != null && instance != this) 
		{
			Destroy(this.gameObject);
			return;
		} 
		
		DontDestroyOnLoad(this.gameObject);
	}

	public void CheckServerInfo()
	{
		Debug.Log("CheckServerInfo");
		
		// The flag is static, so once set it stays set across scenes and instances.
		if(!DataWasRequired)
		{
			DataWasRequired = true;
		}
	}

	public void Init()
	{		
		instance = this;
	}

	void Update()
	{
		// Decrements only while the timer is positive, so it can end slightly below zero.
		if(AdRestartRaceTimer > 0)
		{
			AdRestartRaceTimer -= Time.deltaTime;
		}

		ShopInfo.UpdateTimer(Time.deltaTime);
	}
}
