/*
 * Pans the camera with a one-finger drag, moving it opposite the finger along world X and Z,
 * scaled by speed and frame time.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
	public float speed = 0.05f;

	void Update()
	{
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				Vector3 pos = new Vector3(-Input.GetTouch(0).deltaPosition.x, 0, -Input.GetTouch(0).deltaPosition.y);
				pos *= speed;
				pos *= Time.deltaTime;
				pos = transform.InverseTransformDirection(pos);

				transform.Translate(pos);
			}
		}
	}
}
