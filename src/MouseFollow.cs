/*
 * A mouse-look controller: it hides and locks the cursor, accumulates yaw and pitch from the mouse
 * axes scaled by sensitivity and frame time, clamps pitch and applies the result with zero roll.
 */
using UnityEngine;

public class MouseFollow : MonoBehaviour
{
	[SerializeField]
	private float mouseSensitivity = 100f;

	[SerializeField]
	private float clampAngle = 80f;

	private Vector3 currentRotation;

	void Start ()
	{
		currentRotation = transform.localRotation.eulerAngles;
		// Euler x comes in 0..360: a slight upward pitch of 350 is -10 for the clamp.
		if (currentRotation.x > 180)
			currentRotation.x -= 360;
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
	}

	void Update ()
	{
		float mouseX = Input.GetAxis("Mouse X");
		// Negated so that moving the mouse up lowers x, which pitches the view upward.
		float mouseY = -Input.GetAxis("Mouse Y");

		currentRotation.y += mouseX * mouseSensitivity * Time.deltaTime;
		currentRotation.x += mouseY * mouseSensitivity * Time.deltaTime;
		// With clampAngle 80, pitch stays within -80 to 80, so the view cannot flip over.
		currentRotation.x = Mathf.Clamp(currentRotation.x, -clampAngle, clampAngle);

		Quaternion rotation = Quaternion.Euler(currentRotation.x, currentRotation.y, 0);
		// The rotation is set in world space, though Start read the local rotation.
		transform.rotation = rotation;
	}
}
