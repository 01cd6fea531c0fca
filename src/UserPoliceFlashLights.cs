using UnityEngine;

/// <summary>
/// Every 0.15 seconds, sets _GlowStrength to 0 on the current material and to 2 on the next,
/// wrapping after index 2. This cycles a glow across the first three materials of the mesh
/// renderer, which must hold at least three.
/// </summary>
public class UserPoliceFlashLights : MonoBehaviour {
	float TurnTime;
	int TurnCount;
	Renderer _renderer;
	
	// Use this for initialization
	void Start () {
		TurnTime = 0.15f;
		TurnCount = 0;
		_renderer = GetComponent<MeshRenderer>();
	}
	
	// Update is called once per frame
	void Update () {
		
		TurnTime -= Time.deltaTime;
		
		if(TurnTime <= 0) {
			
			_renderer.materials[TurnCount++].SetFloat("_GlowStrength", 0);
			
			if(TurnCount > 2) TurnCount = 0;
			
			_renderer.materials[TurnCount].SetFloat("_GlowStrength", 2);
			
			TurnTime = 0.15f;
			
		}
		
	}
}
