/*
 * Inspector-set fields only: a brake-hiding flag, three profile depths and a brake offset.
 */
using UnityEngine;

public class DiskData : MonoBehaviour {

	public bool HideBrakes;
	public float[] ProfilesDepth = {0.088f, 0.09f, 0.088f}; 
	public float BrakeDistance = -0.015f; 
}
