/*
 * Holds the same three Inspector-set fields as DiskData, with identical defaults.
 */
using UnityEngine;

public class DiskData1 : MonoBehaviour {

	public bool HideBrakes;
	public float[] ProfilesDepth = {0.088f, 0.09f, 0.088f}; 
	public float BrakeDistance = -0.015f; 
}
