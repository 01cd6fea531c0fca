/*
 * Wraps one car's transform, the Rigidbody on its root and its child named "Collider", plus
 * controller references assigned from outside. The three cached visibility flags all start true,
 * and the visual-tuning calls fire only when a requested state differs from the cached one.
 * VisTunControl must be assigned before any change reaches it.
 */
using UnityEngine;
using KGFUtils;

public class CarInfo
{
	public Car_Controller CarControl;
	public OpponentControl OpControl;
	public Statistics StatControl;
	public InitializeVisualTuning VisTunControl;
	public Transform TF;
	public Rigidbody RB;

	public bool ThroughColliderMode;
	private Transform Collider;

	public float BasePower;
	//vis flags
	public bool FarHideObjVisState;
	public bool NearHideObjVisState;
	public bool AngleHideObjVisState;

	public CarInfo(Transform _tf)
	{
		Collider = _tf.Find("Collider");
		TF = _tf;
		RB = _tf.root.gameObject.GetComponent<Rigidbody>();

		FarHideObjVisState = true;
		NearHideObjVisState = true;
		AngleHideObjVisState = true;
	}

	public void SetThroughColliderMode(bool _enable)
	{
		if(_enable == ThroughColliderMode)
			return;

		// Moves the whole collider hierarchy to layer 16 when enabled and to layer 2 when
		// disabled; because the flag starts false, disabling first does nothing.
		KGFUtility.SetLayerRecursively(Collider.gameObject, _enable ? 16 : 2);
		ThroughColliderMode = _enable;
	}

	public void UpdateUserHideObjectVisState(bool _vis)
	{
		if(_vis == AngleHideObjVisState)
			return;
		
		AngleHideObjVisState = _vis;
		VisTunControl.SetAngleHideUserObjects(_vis);
	}

	public void UpdateHideObjVisState(bool _near, bool _far)
	{
		if(_near != NearHideObjVisState)
		{
			VisTunControl.SetNearHideObjectsVisState(_near);
			NearHideObjVisState = _near;
		}
		if(_far != FarHideObjVisState)
		{
			VisTunControl.SetFarHideObjectsVisState(_far);
			FarHideObjVisState = _far;
		}
	}
}
