using UnityEngine;

public class CarShadowTrigger : MonoBehaviour
{
	/// <summary>
	/// Serialized by Unity, so 0.3 applies only where the inspector sets no other value.
	/// </summary>
	public float ShadowIntensity = 0.3f;

	public void OnTriggerEnter(Collider _col)
	{
	}
	public void OnTriggerExit(Collider _col)
	{
	}
}
