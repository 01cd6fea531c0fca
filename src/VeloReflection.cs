using UnityEngine;

/// <summary>
/// Renders the Ground layer into a cubemap from this object's position and binds it to the mesh
/// material's _Cube slot as a live reflection. Start tries one full render; only if it succeeds is
/// the texture bound and refreshed in LateUpdate, either one face per frame or all faces on a
/// timer. UpdateCubemap creates the hidden camera and render texture lazily, so after OnDisable
/// destroys them, the next call rebuilds both.
/// </summary>
public class VeloReflection : MonoBehaviour {
    
    Material _mat;
    Material _riv_mat;
    
    float YAngle = 0f;
    bool down = false;
    
    //---------------------------
    
    bool OneFacePerFrame = false;
    
    Camera CubemapCamera;
    RenderTexture CubemapTexture;
    int CubemapSize = 256;
    
    int FaceToRender = 0;
    
    //----------------------------
    
    float ReflTime = 0f;
    bool StartRaceHL = false;
    bool LowQuality = false;
    
    /// <summary>
    /// Zero before Start, 1 after a successful first render and -1 after a failed one; binding and
    /// refreshing happen only at 1.
    /// </summary>
    int RenderCubeAvailable = 0;
    
    //----------------------
    
    void Start() {
	
	// A mask of 63 has bits 0 to 5 set, so all six faces are rendered.
	bool _rendered = UpdateCubemap(63);
	RenderCubeAvailable = _rendered ? 1 : -1;
	
	if(RenderCubeAvailable == 1)
	   gameObject.GetComponent<MeshRenderer>().material.SetTexture("_Cube", CubemapTexture);
    }
    
    void LateUpdate () {
	
	if(RenderCubeAvailable == 1 && !LowQuality) {
	if(OneFacePerFrame)
	{
	    // The frame count picks one face; frame 14 gives face 2 and mask 4, so a full refresh
	    // takes six frames.
	    int _face = Time.frameCount % 6;
	    
	    int _faceMask = 1 << _face;
	    
	    UpdateCubemap(_faceMask);
	}
	else {
	    
	    ReflTime -= Time.deltaTime;
	    // On the timer path, all faces are re-rendered when ReflTime runs out. The first interval
	    // is a third of a second, and once StartRaceHL is set, every later interval is 0.05
	    // seconds.
	    if(ReflTime <= 0) 
	    {
		UpdateCubemap(63);
		
		if(StartRaceHL) {
		  ReflTime = 0.05f;
		    
		}
		else {
		    
		    ReflTime = 1f / 3f;
		}
	    }
	}
	    
	// This runs once, on the first LateUpdate with a usable cubemap, and forces an extra full
	// render.
	if(!StartRaceHL) {
	  StartRace();
	  StartRaceHL = true;
	}
	}

    }
    
    bool UpdateCubemap (int faceMask) {
	    // The camera is hidden and disabled so it renders only through RenderToCubemap, sees only
	    // the Ground layer, and clips at 500 units.
	    if (!CubemapCamera)
	    {
		    // Create camera
		    GameObject go = new GameObject("CubemapCamera", typeof(Camera));

		    go.hideFlags = HideFlags.HideAndDontSave;
		    go.transform.position = transform.position;
		    go.transform.rotation = Quaternion.identity;
		    CubemapCamera = go.GetComponent<Camera>();
		    
		    CubemapCamera.cullingMask = 1 << LayerMask.NameToLayer("Ground");
		    CubemapCamera.farClipPlane = 500f;
		    CubemapCamera.enabled = false;
	    }
	    
	    if (!CubemapTexture)
	    {
		    CubemapTexture = new RenderTexture(CubemapSize, CubemapSize, 16);
		    CubemapTexture.isCubemap = true;
		    
		    CubemapTexture.hideFlags = HideFlags.HideAndDontSave;
		    // A texture made again after OnDisable replaces the destroyed one on the material.
		    if(RenderCubeAvailable == 1)
			gameObject.GetComponent<MeshRenderer>().material.SetTexture("_Cube", CubemapTexture);
	    }
	    
	    // Moving the camera to the object before every render keeps the reflection centred on it
	    // as it travels.
	    CubemapCamera.transform.position = transform.position;
	    
	    
	    return CubemapCamera.RenderToCubemap(CubemapTexture, faceMask);
    }
    
    void StartRace() {
	    if(RenderCubeAvailable == 1) {
		UpdateCubemap(63);
	    }
    }
    
    /// <summary>
    /// Both objects are destroyed immediately because their hide flags keep them out of the scene's
    /// normal cleanup.
    /// </summary>
    void OnDisable () {
	    if (CubemapCamera) DestroyImmediate(CubemapCamera.gameObject);
	    DestroyImmediate(CubemapTexture);
    }
}
