/*
 * Pans the terrain editor camera with mouse or touch drags and by fixed steps. A press only
 * becomes a drag once the pointer has moved more than a quarter of movingSpeed, counting x and y
 * distance together. From then on, selection in TerrainEditorController is switched off and the
 * camera follows the pointer each frame. On release, cameraMoving and selectActive are restored
 * only at the end of the frame, so the controller's tile selection ignores the release that ended
 * a drag.
 */
using UnityEngine;
using System.Collections;

public class TerrainEditorCameraController : MonoBehaviour 
{
	public enum MovingType
	{
		Up,
		Down,
		Left,
		Right,
	}
	[HideInInspector]
	public bool cameraMoving = false;
	public bool activeController = true;
	/// <summary>
	/// World-space step for MovingCamera and the base of the drag threshold;
	/// InitCameraToSelectedObject replaces it with the average tile size.
	/// </summary>
	private float movingSpeed = 1f;
	private Camera mainCamera;

	private Vector3 beginPosition;
	private Vector3 beginPointEndActualPointDistance;

	private static TerrainEditorCameraController instance;

	public static TerrainEditorCameraController Instance
	{
		get
		{
			return instance;
		}
	}


	private bool cameraMovingWithMouse = false;
	private bool clickedWithMouse = false;

	private void Awake()
	{
		instance = this;
		mainCamera = gameObject.GetComponent<Camera>();
	}

	private void Start()
	{
		InitCameraToSelectedObject();
	}

	private void Update () 
	{
		if(activeController)
		{
			Vector3 pointerPosition = TerrainEditorInput.GetPointerPosition();
			
			if(TerrainEditorInput.TapBegin())
			{
				beginPosition = pointerPosition;
				clickedWithMouse = true;
			}
			
			if(cameraMovingWithMouse || clickedWithMouse)
			{
				// Measured against the position stored on the previous frame, so while dragging
				// this is the per-frame pointer movement.
				beginPointEndActualPointDistance = pointerPosition - beginPosition;
			}
			
			// Example: tiles of 100 by 60 give movingSpeed 80, so the press turns into a drag
			// after more than 20 screen units of combined x and y movement.
			if(clickedWithMouse && (Mathf.Abs(beginPointEndActualPointDistance.x)+Mathf.Abs(beginPointEndActualPointDistance.y)) > movingSpeed/4f)
			{
				beginPosition = pointerPosition;
				clickedWithMouse = false;
				cameraMovingWithMouse = true;
				TerrainEditorController.Instance.selectActive = false;
			}
			
			if(cameraMovingWithMouse && pointerPosition != beginPosition)
			{
				beginPosition = pointerPosition;
				// The camera moves against the pointer delta, scaled by orthographicSize/300. At
				// size 300, a 10-unit pointer move shifts the camera 15.5 world units the other
				// way.
				mainCamera.transform.position -= beginPointEndActualPointDistance * 1.55f*(mainCamera.orthographicSize/300f) ;
				cameraMoving = true;
			}
			
			if(cameraMovingWithMouse || clickedWithMouse)
			{
				if(TerrainEditorInput.TapEnd())
				{
					clickedWithMouse = cameraMovingWithMouse = false;
					StartCoroutine(CameraMoving(false));
				}
			}
		}
	}

	private IEnumerator CameraMoving(bool active)
	{
		yield return new WaitForEndOfFrame();
		cameraMoving = active;
		TerrainEditorController.Instance.selectActive = true;
	}

	/// <summary>
	/// Places the editor camera relative to the selection marker and to this camera's bottom-left
	/// world point. Its x is the camera minus the marker minus that point, its y is the camera plus
	/// the marker minus that point, and its z is 0. It runs from Start, after
	/// TerrainEditorController.Awake has created the marker.
	/// </summary>
	public void InitCameraToSelectedObject()
	{
		Vector3 guiBaseCamera = mainCamera.ScreenToWorldPoint(new Vector3(0,0,0));
		Vector3 selectObject = TerrainEditorController.Instance.selectObject.transform.position;
		Vector3 selectCamera = TerrainEditorController.Instance.mainCamera.transform.position;

		Vector3 calculatedResult = selectCamera - selectObject - guiBaseCamera; 
		selectCamera = selectCamera + selectObject - guiBaseCamera;
		selectCamera = new Vector3 (calculatedResult.x, selectCamera.y, 0);
		TerrainEditorController.Instance.mainCamera.transform.position = new Vector3 (selectCamera.x, selectCamera.y, 0);
		movingSpeed = (ConfigDatabase.Instance.levelConfig.tileHeight + ConfigDatabase.Instance.levelConfig.tileWidth)/2;
	}

	public void CameraToSelected()
	{
		Vector3 select = TerrainEditorController.Instance.selectObject.transform.position;
		// Keeps the marker's z and puts the camera two tile heights above the marker.
		TerrainEditorController.Instance.mainCamera.transform.position = new Vector3(select.x, select.y+ ConfigDatabase.Instance.levelConfig.tileHeight*2, select.z);
	}

	public void MovingCamera(MovingType type)
	{
		switch(type)
		{
		case MovingType.Up:
			mainCamera.transform.position += Vector3.up * movingSpeed;
			break;
		case MovingType.Down:
			mainCamera.transform.position += Vector3.down * movingSpeed;
			break;
		case MovingType.Left:
			mainCamera.transform.position += Vector3.left * movingSpeed;
			break;
		case MovingType.Right:
			mainCamera.transform.position += Vector3.right * movingSpeed;
			break;
		}
	}
}
