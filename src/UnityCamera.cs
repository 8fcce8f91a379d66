/*
 * Wraps the scene's main camera. Init finds it, picks a field of view from the screen shape and
 * records its pose. After that, UpdateCamera places it at a fixed depth, mirrored from the given
 * position, and aims it at that point offset by the shake.
 */
using UnityEngine;

public class UnityCamera
{
	public const float DEFAULT_RATIO = 1.3333334f;
	const float CAM_CENTER_X = 0.0f;
	const float CAM_CENTER_Y = 0.0f;
	const float CAM_CENTER_Z = -600f;
	const float CAM_SMOOTHING_IN = 0.1f;
	const float CAM_SMOOTHING_OUT = 0.9f;

	public GameObject camera_object;
	public Camera camera;
	public Vector3 cam_position;
	public Vector3 cam_focus;
	public Quaternion cam_rotation;
	public float default_fov;

	public float camera_menu_game;

	public void Init(bool iphone5)
	{
		camera_object = GameObject.Find("Main Camera");
		camera = camera_object.GetComponent<Camera>();
		// Screens flagged as tall get the wider 87° field of view.
		default_fov = iphone5 ? 87 : 77.5f;
		camera.fov = default_fov;
		cam_position = camera.transform.position;
		cam_rotation = camera.transform.rotation;
	}

	public void UpdateCamera(Vector2 position, Vector2 shake)
	{
		// Both the eye and the focus use the negated position, so shake only tilts the view and
		// does not move the camera. With zero shake the camera looks straight along +z.
		cam_focus.x = shake.x - position.x;
		cam_focus.y = shake.y - position.y;
		cam_focus.z = 0;

		cam_position.x = -position.x;
		cam_position.y = -position.y;
		cam_position.z = CAM_CENTER_Z;

		Vector3 focus_vector = cam_focus - cam_position;
		cam_rotation = Quaternion.LookRotation(focus_vector);

		camera.transform.position = cam_position;
		camera.transform.rotation = cam_rotation;
		camera.fov = default_fov;
	}
}
