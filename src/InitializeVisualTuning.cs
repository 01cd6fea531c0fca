using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a car's visual tuning on its prefab: "Body/kit_standart" and "Body/kit_0".. hold the body
/// kits (each with a painted "body"), spoilers and disks are shared prefabs from
/// "URPlayerCars/Parts" mounted on "Body/spoiler_position" and on each wheel of
/// "wheels_kit_standart", and "NeonParent/neon" is the neon glow.
/// </summary>
public class InitializeVisualTuning : MonoBehaviour
{
	const string PartsPath = "URPlayerCars/Parts/";

	bool Opponent;
	bool NeonFlickers;
	float BodyY;
	Transform Body, SpoilerPos, Wheels, Shadow, Driver;
	GameObject Neon, NeonParent, Spoiler, Nitro;
	// Index 0 is the factory kit, so kit id n is at n + 1.
	List<GameObject> Kits = new List<GameObject>();
	List<MeshRenderer> BodyRenders = new List<MeshRenderer>();
	// Spawned spoiler and disks, replaced on every InitializeVisTun.
	List<GameObject> Parts = new List<GameObject>();
	// Objects kept outside the car's hierarchy: they are neither hidden nor destroyed with it.
	List<GameObject> Linked = new List<GameObject>();

	/// <summary>
	/// _cc is null in the garage. There the shadow is left in the scene as a linked object, which
	/// HideCurrentShadow and DestroyLinkedObjs handle.
	/// </summary>
	public void Init(string _car_name, Car_Controller _cc, bool _opponent)
	{
		Opponent = _opponent;
		Body = transform.Find("Body");
		BodyY = Body.localPosition.y;
		AddKit(Body.Find("kit_standart"));
		for (int i = 0; Body.Find("kit_" + i) != null; i++)
		{
			AddKit(Body.Find("kit_" + i));
		}
		SpoilerPos = Body.Find("spoiler_position");
		Driver = Body.Find("driver");
		Wheels = transform.Find("wheels_kit_standart");
		NeonParent = transform.Find("NeonParent").gameObject;
		Neon = NeonParent.transform.Find("neon").gameObject;
		Shadow = transform.Find("shadow");
		if (_cc == null)
		{
			Shadow.parent = null;
			Linked.Add(Shadow.gameObject);
		}
	}

	void AddKit(Transform _kit)
	{
		Kits.Add(_kit.gameObject);
		BodyRenders.Add(_kit.Find("body").GetComponent<MeshRenderer>());
	}

	/// <summary>
	/// BodyKitID -1 is the factory kit and -5 (rivals) a random one. SpoilerID -1 is no spoiler; a
	/// length or height of 0 counts as 1. The rim grows by one inch per tyre type below 2, and the
	/// body is raised by SuspDistance (0..1) between the suspension limits.
	/// </summary>
	public void InitializeVisTun(CarVisTunData _data)
	{
		int kit = _data.BodyKitID == -5 ? Random.RandomRange(-1, Kits.Count - 1) : _data.BodyKitID;
		for (int i = 0; i < Kits.Count; i++)
		{
			Kits[i].SetActive(i == kit + 1);
		}
		UpdateOnlyBodyColor(_data);
		UpdateOnlyNeon(_data);

		foreach (GameObject part in Parts)
		{
			Destroy(part);
		}
		Parts.Clear();
		Spoiler = null;
		if (_data.SpoilerID != -1)
		{
			Spoiler = Spawn("Spoiler" + _data.SpoilerID, SpoilerPos);
			Spoiler.transform.localScale = new Vector3(OneIfZero(_data.SpoilerLength), OneIfZero(_data.SpoilerHeight), 1);
			Parts.Add(Spoiler);
		}

		DefWheelData wheel = _data.WheelData;
		float rim = (wheel.WheelRadius + 2 - wheel.TyreType) * 0.0254f;
		for (int i = 0; i < Wheels.childCount; i++)
		{
			GameObject disk = Spawn("Disk" + wheel.DiskID, Wheels.GetChild(i));
			disk.transform.localScale = Vector3.one * rim;
			Parts.Add(disk);
		}

		Vector3 pos = Body.localPosition;
		pos.y = BodyY + Mathf.Lerp(_data.SuspLimits.MinDistance, _data.SuspLimits.MaxDistance, _data.SuspDistance);
		Body.localPosition = pos;
	}

	static float OneIfZero(float _v)
	{
		return _v == 0 ? 1 : _v;
	}

	GameObject Spawn(string _part, Transform _parent)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load(PartsPath + _part, typeof(GameObject)));
		Transform tf = go.transform;
		tf.parent = _parent;
		tf.localPosition = Vector3.zero;
		tf.localRotation = Quaternion.identity;
		go.layer = _parent.gameObject.layer;
		return go;
	}

	public int GetBodyKitsCount()
	{
		return Kits.Count;
	}

	public Color GetBodyColor()
	{
		return BodyRenders[0].material.color;
	}

	/// <summary>
	/// A negative colour, (-1,-1,-1) as BuyCar stores it, is the unpainted factory colour.
	/// </summary>
	public void UpdateOnlyBodyColor(CarVisTunData _data)
	{
		if (_data.BodyColor.r < 0)
			return;
		foreach (MeshRenderer render in BodyRenders)
		{
			render.material.color = _data.BodyColor;
		}
	}

	public void UpdateOnlyNeon(CarVisTunData _data)
	{
		Neon.SetActive(_data.NeonType != NeonTypeE.None);
		Neon.GetComponent<MeshRenderer>().material.color = _data.NeonColor;
		NeonFlickers = _data.NeonType == NeonTypeE.Flickering;
	}

	void Update()
	{
		if (NeonFlickers)
		{
			Neon.SetActive(Mathf.PingPong(Time.time * 6f, 1f) > 0.3f);
		}
	}

	/// <summary>
	/// The player's car gets the shadow light, which GraphicSettings finds as "CarSHLight(Clone)". It
	/// stays out of the car so its direction does not turn with it.
	/// </summary>
	public void InitializeShadow()
	{
		if (!Opponent)
		{
			Linked.Add((GameObject)Instantiate(Resources.Load(PartsPath + "CarSHLight", typeof(GameObject))));
		}
	}

	public void HideCurrentShadow()
	{
		Shadow.gameObject.SetActive(false);
	}

	public void DestroyLinkedObjs()
	{
		foreach (GameObject go in Linked)
		{
			Destroy(go);
		}
		Linked.Clear();
	}

	/// <summary>
	/// Headlight beams on the road; the name holds "LightProjector", which GraphicSettings turns off
	/// at the low level.
	/// </summary>
	public void InitializeFrontLights()
	{
		Spawn("FrontLightProjector", transform);
	}

	public void DestroyDriver()
	{
		if (Driver != null)
		{
			Destroy(Driver.gameObject);
		}
	}

	public void SwitchNitroParticles(bool _on)
	{
		if (Nitro == null)
		{
			Nitro = Spawn("NitroParticles", transform);
		}
		Nitro.SetActive(_on);
	}

	/// <summary>
	/// The player's spoiler, hidden while the camera looks straight along the car.
	/// </summary>
	public void SetAngleHideUserObjects(bool _vis)
	{
		if (Spoiler != null)
			Spoiler.SetActive(_vis);
	}

	/// <summary>
	/// A rival's driver, shown only near the camera.
	/// </summary>
	public void SetNearHideObjectsVisState(bool _vis)
	{
		if (Driver != null)
			Driver.gameObject.SetActive(_vis);
	}

	/// <summary>
	/// A rival's spoiler and neon, shown only within the far distance.
	/// </summary>
	public void SetFarHideObjectsVisState(bool _vis)
	{
		if (Spoiler != null)
			Spoiler.SetActive(_vis);
		NeonParent.SetActive(_vis);
	}
}
