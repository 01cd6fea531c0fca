/*
 * Fades each lens flare on a car according to the angle between the camera and the light. MainInit
 * finds the camera and calls Init. Init reads angle limits from an optional LensBounds and builds
 * a CarFlare for each child of LensLights. Every frame until ReplaceFlareToTexture turns 3D flares
 * off, Update compares camera yaw with each flare's facing. It hides flares outside their fade
 * angle and scales the rest by that angle and by camera pitch.
 */
using UnityEngine;

public class FlareController : MonoBehaviour 
{
	int FlaresCount;

	Transform CarTF;
	Transform CameraTF;

	CarFlare[] Flares;

	float StartCarY;
	float StartCamY;

	bool RaceMode;

	bool RivalCar;

	bool Enabled3D;

	public class CarFlare
	{
		public bool Left;
		public bool Front;

		public float StartRotY;

		public Transform TF;
		public Transform OppositeFlare;

		public LensFlare LensControl;

		public float Brightness;
	}

	/// <summary>
	/// Fade angles for front and back lights, narrower edge angles for lights on the far side, and
	/// the pitch above which brightness drops. A LensBounds on LensLights replaces all six values.
	/// </summary>
	float _def_fr_fa = 80;
	float _def_fr_efa = 30;
	float _def_fr_xa = 30;

	float _def_bk_fa = 80;
	float _def_bk_efa = 45;
	float _def_bk_xa = 30;

	public void MainInit()
	{ 
		CarTF = transform;

		RivalCar = CarTF.name.Contains("Rival");
		
		CameraTF = GameObject.Find("Main Camera").transform;

		StartCarY = 0;
		StartCamY = CameraTF.eulerAngles.y;

		Debug.Log("!!! StartCarY" + StartCarY);

		Enabled3D = true;

		Init();
	}

	void Init()
	{
		// Lights are found directly under the car or, failing that, under its Body child.
		Transform _flares = CarTF.Find("LensLights");

		if(_flares == null)
		{
			_flares = CarTF.Find("Body").Find("LensLights");		
		}

		LensBounds _b = _flares.GetComponent<LensBounds>();

		if(_b != null)
		{
			_def_fr_fa = _b.FrontFadeAngle;
			_def_fr_efa = _b.FrontEdgeFadeAngle;
			_def_fr_xa = _b.FrontXAngle;
			
			_def_bk_fa = _b.BackFadeAngle;
			_def_bk_efa = _b.BackEdgeFadeAngle;
			_def_bk_xa = _b.BackXAngle;
		}

		FlaresCount = _flares.childCount;

		Flares = new CarFlare[FlaresCount];

		RaceMode = false;

		for (int _k = 0; _k < FlaresCount; _k++) 
		{
			GameObject _f = _flares.GetChild(_k).gameObject;

			Transform _tf = _f.transform;

			CarFlare _cf = Flares[_k] = new CarFlare();

			_cf.TF = _tf;

			_cf.Left = _f.name.IndexOf("Left") != -1;
			_cf.Front = _f.name.IndexOf("Front") != -1;

			_cf.LensControl = _f.GetComponent<LensFlare>();
			
			// Front flares count as facing 180° from the car's forward and back flares 0°, the
			// reference AnglesDiff measures against.
			_cf.StartRotY = _cf.Front ? 180 : 0;

			// Brightness is capped at 0.4 and stored as this flare's maximum, which Update never
			// exceeds.
			if(_cf.LensControl != null && _cf.LensControl.brightness > 0.4f)
			{
				_cf.LensControl.brightness = 0.4f;
			}

			if(_cf.LensControl != null)
			{
				_cf.Brightness = _cf.LensControl.brightness;
			}
		}

		if(RaceMode && !RivalCar)
		{
			ReplaceFlaresLayer();
		}
	}

	/// <summary>
	/// Hides every flare and clears Enabled3D, which makes Update return at once from then on.
	/// </summary>
	public void ReplaceFlareToTexture()
	{
		Enabled3D = false;

		for (int _k = 0; _k < FlaresCount; _k++) 
		{
			if(Flares[_k] != null && Flares[_k].TF != null)
			{
				Flares[_k].TF.gameObject.SetActive(false);
			}
		}
	}

	void ReplaceFlaresLayer()
	{
		Object _prefab = Resources.Load("LayerFlaresLens", typeof(GameObject));

		for (int _k = 0; _k < FlaresCount; _k++) 
		{
			CarFlare _cf = Flares[_k];

			Transform _tf = ((GameObject)(GameObject.Instantiate(_prefab))).transform;

			LensFlare _lc = _tf.GetComponent<LensFlare>();

			_tf.name = _cf.TF.name;
			_tf.parent = _cf.TF.parent;
			_tf.localPosition = _cf.TF.localPosition;
			_tf.eulerAngles = _cf.TF.eulerAngles;

			_lc.color = _cf.LensControl.color;
			_lc.brightness = _cf.LensControl.brightness;

			Destroy(_cf.TF.gameObject);

			_cf.TF = _tf;
			_cf.LensControl = _lc;
		}
	}

	void Update()
	{
		bool _hideFlares = false;

		if(!Enabled3D)
		{
			return;
		}

		RaceMode = false;

		if(!RaceMode)
		{	
			Vector3 _cameraEuler = CameraTF.eulerAngles;
			
			float _cameraRotY = _cameraEuler.y;
			float _cameraRotX = _cameraEuler.x;
			
			bool _cameraIsLeft = false;
			
			// A camera nearer the point one unit to the car's right is on the right side. The flip
			// below makes the flag true when it is on the left.
			if(Vector3.Distance(CameraTF.position, CarTF.position + CarTF.right) < Vector3.Distance(CameraTF.position, CarTF.position))
			{
				_cameraIsLeft = true;
			}
			
			_cameraIsLeft = !_cameraIsLeft;


			for (int _k = 0; _k < FlaresCount; _k++) 
			{
				CarFlare _cf = Flares[_k];
				
				Transform _tf = _cf.TF;

				bool _activeFlare = false;

				if(_tf != null && _cf.LensControl != null)
				{
					float _rotY = _cf.StartRotY;
					if(_rotY > 360)
					{
						_rotY -= 360;
					}

					float _dif = AnglesDiff(_rotY, _cameraRotY - CarTF.eulerAngles.y);

					float _def_fa = _cf.Front ? _def_fr_fa : _def_bk_fa;

					bool _isOpposite = false;
					if((_cf.Left && !_cameraIsLeft) || (!_cf.Left && _cameraIsLeft))
					{
						_isOpposite = true;
					}

					if(_isOpposite)
					{						
						// Far-side lights use the smaller edge angle, 30 for front or 45 for back
						// by default, so they disappear sooner.
						_def_fa = _cf.Front ? _def_fr_efa : _def_bk_efa;
					}
					

						if(_dif > _def_fa && !_activeFlare)
						{
							_tf.gameObject.SetActive(false);
						}
						else
						{
						if(RivalCar && RaceMode)
						{
							_cf.Brightness = 0.6f;
						}

						float _mBrigth = 1.0f;

						float _curBrigth = _cf.Brightness;

						_tf.gameObject.SetActive(true);
					
						float _maximum = _cf.Front ? _def_fr_xa : _def_bk_xa;

						// Above the limit brightness drops by 0.1 per degree. With a limit of 30,
						// pitch 35 gives (40 - 35) × 0.1 = 0.5, and 40 or more gives 0, as do
						// pitches stored near 360.
						if(_cameraRotX > _maximum)
						{
							_mBrigth = _maximum + 10 - _cameraRotX; 

							if(_mBrigth >= 0)
							{
								_mBrigth *= (0.1f);
							}
							else
							{
								_mBrigth = 0;
							}
						}
						
						if(_dif <= _def_fa || _activeFlare)
						{
							// The near side is tripled before capping. A difference of 40 against
							// 80 gives (1 - 0.5) × 3 = 1.5, which is clamped to the stored
							// Brightness, such as 0.4.
							_curBrigth = (1 - (_dif / _def_fa)) * (!_isOpposite ? 3 : 1);

							if(_curBrigth < 0) _curBrigth = 0;

							if(_curBrigth > _cf.Brightness)
							{
								_curBrigth = _cf.Brightness;	
							}

							if(_activeFlare)
							{
								_curBrigth = _cf.Brightness;
								_tf.gameObject.SetActive(true);
							}

							if(RaceMode && _curBrigth > 0.6f) 
							{
								_curBrigth = 0.6f;
							}

							if(_hideFlares)
							{
								_curBrigth = 0;
							}

							_cf.LensControl.brightness = _curBrigth * _mBrigth;
						}
						}
				}								
			}
		}
	}

	/// <summary>
	/// Shifts both angles into -180..180, takes 360 - (a - b) and folds it with |360 - x| up to
	/// four times, leaving 0 to 180. For a = 180, b = 10 this gives 550, then 190, then 170.
	/// </summary>
	float AnglesDiff(float _a, float _b)
	{
		if(_a >= 180)
		{
			_a -= 360;
		}

		if(_b >= 180)
		{
			_b -= 360;
		}
		
		float _abDif = 360 - (_a - _b);
		
		int _i = 0;
		while(_abDif >= 180 && ++_i < 5)
		{
			_abDif = Mathf.Abs(360 - _abDif);
		}

		return _abDif;
	}
}
