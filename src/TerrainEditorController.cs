/*
 * Sets up the terrain editor scene and tracks which grid cell is selected. Awake spawns the
 * databases, an editor-mode Level under the game canvas, and a marker sized to one tile. Update
 * turns a released click or touch into a cell, and SetSelectItemPosition moves the marker there
 * and raises NewPositionSelectedEvent. Selection is skipped while selectActive is off or
 * TerrainEditorCameraController reports a drag, and for taps on or above the editor panel's block.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TerrainEditorController : MonoBehaviour 
{
	public Database databasePrefab;
	public ConfigDatabase configDatabasePrefab;
	public GameObject selectObjectPrefab;
	public Level levelPrefab;

	public Camera mainCamera;
	public Canvas gameObjectCanvas;
	public TileData selectedTileData;
	[HideInInspector]
	public Dictionary<Position, int> checkpointValues = new Dictionary<Position, int>();
	[HideInInspector]
	public GameObject selectObject;
	[HideInInspector]
	public Database database;
	[HideInInspector]
	public ConfigDatabase configDatabase;
	[HideInInspector]
	public Level level;
	private float defaulColumnWidth;
	private float defaultColumnHeight;
	public bool selectActive = true;

	private Camera guiCamera;
	private static TerrainEditorController instance;
	/// <summary>
	/// Starts as an empty delegate, so SetSelectItemPosition can raise it with no listeners
	/// attached.
	/// </summary>
	public Action<Position> NewPositionSelectedEvent = delegate (Position a){};
	/// <summary>
	/// Vector2.zero marks the screen point as not yet computed.
	/// </summary>
	private Vector2 blocker = Vector2.zero;

	public static TerrainEditorController Instance
	{
		get
		{
			return instance;
		}
	}

	/// <summary>
	/// Screen position of the panel's block, computed lazily with the GUI camera that Start
	/// assigns, so it is only read from Update.
	/// </summary>
	private Vector2 Blocker
	{
		get
		{
			if(blocker == Vector2.zero)
			{
				blocker = RectTransformUtility.WorldToScreenPoint(guiCamera, TerrainEditorPanelController.Instance.block.transform.position);
			}
			return blocker;
		}
	}

	#region main

	private void Awake()
	{
		instance = this;
		database = Instantiate (databasePrefab);
		database.transform.parent = transform;
		configDatabase = Instantiate(configDatabasePrefab);
		configDatabase.transform.parent = transform;
		level = Instantiate (levelPrefab);
		level.isInEditor = true;
		level.transform.parent = gameObjectCanvas.transform;
		level.transform.localScale = new Vector3 (1, 1, 1);
		checkpointValues = new Dictionary<Position, int> ();

		// Tile size is read after the config prefab has been instantiated above; the marker is
		// scaled to it just below.
		defaulColumnWidth = ConfigDatabase.Instance.levelConfig.tileWidth;
		defaultColumnHeight = ConfigDatabase.Instance.levelConfig.tileHeight;
		
		selectObject = Instantiate (selectObjectPrefab);
		selectObject.transform.SetParent (gameObjectCanvas.transform);
		selectObject.transform.localScale = new Vector3 (defaulColumnWidth, defaultColumnHeight, 1);
		
		selectedTileData = new TileData();
		selectedTileData.pickupData = null;
	}
	
	private void Start()
	{
		guiCamera = TerrainEditorGuiController.Instance.GuiCamera;
		gameObjectCanvas.transform.localScale = Vector3.one;
		SetSelectItemPosition(new Position(0, 1));
	}

	private void Update()
	{
		// Fires on mouse release, or when the first touch ends or is cancelled.
		if (Input.GetMouseButtonUp (0) || (Input.touchCount > 0 && (Input.GetTouch (0).phase == TouchPhase.Ended || Input.GetTouch (0).phase == TouchPhase.Canceled))) 
		{
			if(selectActive && !TerrainEditorCameraController.Instance.cameraMoving) 
			{

				Vector3 tapPosition;
				tapPosition = TerrainEditorInput.GetPointerPosition();
				// The z value is the camera-to-canvas distance, which ScreenToWorldPoint needs in
				// order to land on the canvas plane.
				Vector3 point = new Vector3(tapPosition.x, tapPosition.y, gameObjectCanvas.transform.position.z - mainCamera.transform.position.z);
				if(point.y >= Blocker.y)
				{
					return;
				}
				point = mainCamera.ScreenToWorldPoint(point);
				// Example with 100 by 60 tiles: a point at x 250, y 100 gives index round(2.0) = 2
				// and height round(130/60) = 2, and the marker then goes to x 250, y 90.
				int index = (int) Mathf.Round((point.x - defaulColumnWidth / 2) /defaulColumnWidth);
				int height = (int) Mathf.Round((point.y + defaultColumnHeight / 2) /defaultColumnHeight);
				SetSelectItemPosition(new Position(index, height));
			}
		}
	}

	#endregion main

	/// <summary>
	/// Inverts the placement formula from the marker's world position, truncating instead of
	/// rounding.
	/// </summary>
	public Position GetSelectItemActualPosition()
	{
		Position returnValue = new Position ();
		Vector3 selectItemPosition = selectObject.transform.position;
		returnValue.index = (int)((selectItemPosition.x - defaulColumnWidth / 2) /defaulColumnWidth);
		returnValue.height = (int)((selectObject.transform.position.y + defaultColumnHeight / 2) /defaultColumnHeight);

		return returnValue;
	}
	
	/// <summary>
	/// Clamps negative coordinates to 0 with a status-bar warning. Only if the cell differs from
	/// the current one does it store the cell, raise NewPositionSelectedEvent and centre the
	/// marker, so repeating a cell does nothing.
	/// </summary>
	public void SetSelectItemPosition(Position position)
	{
		float z = gameObjectCanvas.transform.position.z - mainCamera.transform.position.z;

		int index = position.index;
		int height = position.height;

		if (index < 0)
		{
			index = 0;
			TerrainEditorPanelController.Instance.WarningToStatusBar("Ez a mező már nem a pálya része. (Mozgasd a kamerát)");
		}
		if (height < 0)
		{
			height = 0;
			TerrainEditorPanelController.Instance.WarningToStatusBar("Ez a mező már nem a pálya része. (Mozgasd a kamerát)");
		}

		Position select = new Position (index, height);

		if (!select.Equals(selectedTileData.position)) 
		{
			selectedTileData.position = select;
			NewPositionSelectedEvent(select);
			selectObject.transform.position = new Vector3 (index * defaulColumnWidth + defaulColumnWidth / 2, height * defaultColumnHeight - defaultColumnHeight / 2, z);
		}
	}
}
