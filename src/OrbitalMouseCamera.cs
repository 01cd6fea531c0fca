/*
 * Orbits the camera around target. The scroll wheel changes the distance, and a left-button drag
 * or touch adds to the rotation velocities. Each late frame, the camera is placed distance units
 * behind the rotated target and the velocities decay, so the orbit glides on. Pitch is clamped to
 * yMinLimit..yMaxLimit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OrbitalMouseCamera : MonoBehaviour
{

	public Transform target;
	public float distance = 5.0f;
	
	public float xSpeed;
	public float ySpeed;
		
	public float yMinLimit = -20;
	public float yMaxLimit = 80;
	
	public float distanceMin = .5f;
	public float distanceMax = 15f;
	
	public float smoothTime;
	

	float rotationYAxis = 0.0f;
	float rotationXAxis = 0.0f;
	
	float velocityX = 0.0f;
	float velocityY = 0.0f;
	
	void Start ()
	{
		Vector3 angles = transform.eulerAngles;
		rotationYAxis = angles.y;
		rotationXAxis = angles.x;

	}
	
	void LateUpdate ()
	{
		if (target) {
			if(Input.GetAxis("Mouse ScrollWheel") != 0f ) 
				distance = Mathf.Clamp(distance + Input.GetAxis("Mouse ScrollWheel"), distanceMin, distanceMax);
			
			if (Input.GetMouseButton(0))
			{
				float x = Input.GetAxis("Mouse X"); 
				float y = Input.GetAxis("Mouse Y"); 

				// On Android, the first touch's pixel delta replaces the mouse axes. It is scaled
				// to a 1920x1080 reference, multiplied by 445 over the screen DPI, then divided by
				// 20.
				if (Application.platform == RuntimePlatform.Android)
				{
					float factor = 445f / Screen.dpi;
					float dx = Input.GetTouch(0).deltaPosition.x * (1920f/Screen.width) * factor;
					float dy = Input.GetTouch(0).deltaPosition.y * (1080f/Screen.height) * factor;
					x = dx / 20f;
					y = dy / 20f;
				}

				// Drag input is ignored while the pointer is over a UI element. With no
				// EventSystem it always counts.
				if (EventSystem.current != null && !EventSystem.current.IsPointerOverGameObject() || EventSystem.current == null)
				{
                    velocityX += xSpeed * x * Time.deltaTime;
                    velocityY += ySpeed * y * Time.deltaTime;

                    // Only yaw speed is capped, at 2 degrees per frame. Pitch is bounded by the
                    // angle clamp instead.
                    if (Mathf.Abs(velocityX) > 2)
                    {
                        velocityX = 2f * Mathf.Sign(velocityX);
                    }
				}
			}
			
			rotationYAxis += velocityX;
			rotationXAxis -= velocityY;
			rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);
			
			Quaternion toRotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
			Quaternion rotation = toRotation;
						
			Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
			Vector3 position = rotation * negDistance + target.position;
		
			transform.rotation = rotation;
			transform.position = position;
			
			// Lerping toward zero by deltaTime times smoothTime lets the orbit keep gliding after
			// release. A product of 1 or more stops it at once.
			velocityX = Mathf.Lerp(velocityX, 0, Time.deltaTime * smoothTime);
			velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * smoothTime);
		}
		
		// Pressing Q hides every child of the object named Canvas, including their descendants.
		if(Input.GetKeyUp(KeyCode.Q)) 
		{
			Transform _t = GameObject.Find("Canvas").transform;

			for(int i = 0; i < _t.childCount; i++)
			{
				_t.GetChild(i).gameObject.SetActiveRecursively(false);
			}

		}
    }

    /// <summary>
    /// Wraps by one turn at most, then clamps. For example, -370 becomes -10, which lies within
    /// -20..80 and is kept, while 100 is clamped to 80.
    /// </summary>
    public static float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360)
			angle += 360;
		
		if (angle > 360)
			angle -= 360;
		
		return Mathf.Clamp (angle, min, max);
	}
}
