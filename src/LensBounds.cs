/*
 * Component holding three front and three back angle settings, with no behaviour of its own.
 */
using UnityEngine;

public class LensBounds : MonoBehaviour
{
	public float FrontFadeAngle = 80.0f;
	public float FrontEdgeFadeAngle = 30.0f;
	public float FrontXAngle = 30.0f;

	public float BackFadeAngle = 80.0f;
	public float BackEdgeFadeAngle = 45.0f;
	public float BackXAngle = 30.0f;
}
