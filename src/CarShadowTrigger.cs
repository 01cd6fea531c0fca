/*
 * A trigger volume that darkens a car whose root has CarShadowReflectionControl on entry, to
 * ShadowIntensity of its colors (0.3 keeps 30%). Passing 1 on exit restores the colors.
 */
using UnityEngine;

public class CarShadowTrigger : MonoBehaviour
{
	public float ShadowIntensity = 0.3f;

	public void OnTriggerEnter(Collider _col)
	{
		CarShadowReflectionControl _car = _col.transform.root.GetComponent<CarShadowReflectionControl>();
		if (_car != null)
			_car.MultipleRendersColor(ShadowIntensity);
	}
	public void OnTriggerExit(Collider _col)
	{
		CarShadowReflectionControl _car = _col.transform.root.GetComponent<CarShadowReflectionControl>();
		if (_car != null)
			_car.MultipleRendersColor(1f);
	}
}
