/*
 * Makes an orthographic camera ease toward the player each frame, keeps it inside the level
 * bounds, and moves a parallax plane to 0.8 of the camera's position.
 */
using UnityEngine;

public class CameraController2 : MonoBehaviour
{
	public GameController gameController;
	public GameObject player;
	public Transform objPlane1;

	private float movementX;
	private float movementY;

	private float newPosX;
	private float newPosY;

	private float levelBeginX;
	private float levelWidth, levelHeight;

	private float sizeCameraX = 7.12f;
	private float sizeCameraY = 4;
	private const float offsetY = 0.3f;

	private const float maximumDistance = 2f;
	private const float playerVelocity = 16;
	private const float paralaxCount1 = 0.8f;

	private float minPosX, minPosY, maxPosX, maxPosY;


	void Start ()
	{
		levelWidth = gameController.GetLevelWidth ();
		levelHeight = gameController.GetLevelHeight ();

		// Half-width of the view is the aspect ratio times orthographicSize, which is the
		// half-height: 1920/1080 × 4 ≈ 7.11.
		sizeCameraX = (float)Screen.width / (float)Screen.height * GetComponent<Camera> ().orthographicSize;
		sizeCameraY = GetComponent<Camera> ().orthographicSize;


		// Bounds scale levelWidth and levelHeight by 1.28 per unit; the level extends to negative
		// Y, so the Y limits are negative.
		minPosX = sizeCameraX - 0.64f;
		minPosY = -sizeCameraY + 0.64f + 3f;
		maxPosX = levelWidth * 1.28f - sizeCameraX - 0.64f;
		maxPosY = -levelHeight * 1.28f + sizeCameraY + 0.64f;
	}

	void Update ()
	{
		// Each frame the camera moves a share of half the gap: at 60 fps, 16 × 0.0167 × gap/2 ≈
		// 0.13 of the gap, so it eases in instead of snapping.
		movementX = playerVelocity * Time.deltaTime * ((player.transform.position.x - transform.position.x) / 2);
		movementY = playerVelocity * Time.deltaTime * ((player.transform.position.y + offsetY - transform.position.y) / 2);

		newPosX = transform.position.x + movementX;
		newPosY = transform.position.y + movementY;

		if (newPosX < minPosX)
		    newPosX = minPosX;
		if (newPosX > maxPosX)
		    newPosX = maxPosX;
		// The Y checks are inverted because the level extends downward: minPosY is the upper cap
		// and maxPosY the lower one.
		if (newPosY > minPosY)
		    newPosY = minPosY;
		if (newPosY < maxPosY)
		    newPosY = maxPosY;

		transform.position = new Vector3 (newPosX, newPosY, transform.position.z);

		objPlane1.position = new Vector3 (newPosX * paralaxCount1, newPosY * paralaxCount1, objPlane1.position.z);
	}
}
