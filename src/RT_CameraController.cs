/*
 * Moves the main camera between preset poses by copying rotation and position from scene
 * transforms. ChangeCamera enables the orbital camera for the main menu, or disables it and snaps
 * to a fixed transform for tuning entry. A separate list of tuning camera transforms, looked up by
 * name, is cycled in order.
 */
using UnityEngine;

public class RT_CameraController : MonoBehaviour
{	
	public Transform MainCameraTF;
	public OrbitalMouseCamera OrbitalCameraComp;
	public Transform EnterVisTuneCameraPosition;
	
	private int VisTunCameraIndex;
	private Transform[] VisTunCameras;
	
	public void ChangeCamera(ECameraType _type)
	{
		Transform TargetPosition = null;
		
		switch (_type)
		{
			case ECameraType.MainMenuCamera:
				OrbitalCameraComp.enabled = true;
				break;
			
			case ECameraType.EnterVisTunCamera:
				OrbitalCameraComp.enabled = false;
				TargetPosition = EnterVisTuneCameraPosition;
				break;
		}
		
		// The main menu case sets no target, so the camera stays put and orbital control resumes
		// from there.
		if (TargetPosition != null)
		{
			SetCameraAsTF(TargetPosition);
		}
	}
	
	private void SetCameraAsTF(Transform _source_tf)
	{
		MainCameraTF.eulerAngles = _source_tf.eulerAngles;
		MainCameraTF.position = _source_tf.position;
	}
	
	public void SetVisTunCamerasSet(string[] _cameras)
	{
		VisTunCameras = new Transform[_cameras.Length];
		
		for (int i = 0; i < VisTunCameras.Length; i++)
		{
			VisTunCameras[i] = GameObject.Find(_cameras[i]).transform;
		}
		
		// Starting at -1 makes the following call land on index 0, the first camera in the set.
		VisTunCameraIndex = -1;
		NextVisTunCamera();
	}
		
	public void NextVisTunCamera()
	{
		// Wraps around: with three cameras the index goes 0, 1, 2, 0. SetVisTunCamerasSet must
		// have run first to fill the array.
		if (++VisTunCameraIndex > VisTunCameras.Length - 1)
		{
			VisTunCameraIndex = 0;
		}
		
		SetCameraAsTF(VisTunCameras[VisTunCameraIndex]);
	}
}
