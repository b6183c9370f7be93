/*
 * Moves an orthographic game camera to follow the ball and keeps only tiles near the view active.
 * Initialize records the starting position and lane, fills the smoothing buffer, indexes the
 * level's tiles into a grid with all of them deactivated, and subscribes to the music-select
 * events. Update eases a horizontal offset in and out over unscaled time when music selection
 * begins and ends. LateUpdate then places the camera from the ball's x, a y interpolated between
 * lanes, and that offset, averaged over recent frames, and culls tiles. Positioning stops once the
 * game finishes, and culling continues after success but not after failure.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Length of the ring buffer the camera position is averaged over. A sudden jump of 3 units
    /// therefore moves the camera 1, then 2, then 3 units over three frames.
    /// </summary>
    private const int NumberOfAveragedFrames = 3;

    #endregion

    #region Edit Variables

    public Camera gameCamera;
    public Vector3 offset;
    public float musicSelectOffsetX = -567f;
    public float musicSelectTime = 1.5f;
    public float laneSwitchDuration = 0.5f;
    public float fallStartDelayTime = 0.15f;
    public bool useCulling = true;

    #endregion

    #region Private variables

    /// <summary>
    /// Scratch sum, zeroed before each use so it is not reallocated every frame.
    /// </summary>
    private Vector3 positionSums = Vector3.zero;
    /// <summary>
    /// Ball-tracking position before the offset and smoothing are applied. Only x and y are ever
    /// written.
    /// </summary>
    private Vector3 rawPosition;
    private Vector3 moverPosition;
    private Vector3[] previousPositions;
    private int currentIndex = 0;
    /// <summary>
    /// Lane numbers. The vertical position interpolates from previousBase to currentBase, and
    /// previousBase only catches up once the switch duration has passed.
    /// </summary>
    private int previousBase = 0;
    private int currentBase = 0;
    private float laneSwitchStartTime = 0f;
    /// <summary>
    /// Keeps laneSwitchStartTime from restarting every frame while a transition is already under
    /// way.
    /// </summary>
    private bool switching = false;

    private Tile tileReuse = null;
    /// <summary>
    /// Grid indexed by tile index and height, with null where there is no tile. It is built only
    /// when useCulling is set.
    /// </summary>
    private Tile[,] tiles = null;

    private float currentMusicSelectXOffset;
    private float previousMusicSelectXOffset;
    private float targetMusicSelectXOffset;
    private float musicSelectStartTime;

    #endregion

    #region Properties

    public Vector3 RawPosition
    {
        get
        {
            return rawPosition;
        }
    }

    #endregion

    #region Lifecycle

    public void Initialize()
    {
        // moverPosition starts from the camera's own position, so its z, which is never written
        // later, keeps the camera's depth.
        moverPosition = gameCamera.transform.position;
        Level level = GameController.Instance.levelController.level;
        previousBase = currentBase = GameController.Instance.ballController.GetLane();

        previousPositions = new Vector3[NumberOfAveragedFrames];
        // PositionCamera averages over a still-empty buffer here, so the buffer is then
        // overwritten with this first position. That way later frames do not ease in from the
        // origin.
        PositionCamera();
        for (int i = 0; i < previousPositions.Length; ++i)
        {
            previousPositions[i] = moverPosition;
        }

        if (useCulling)
        {
            // fill out tiles
            tiles = new Tile[level.data.tiles.GetLength(0), level.data.tiles.GetLength(1)];
            foreach (Tile tile in level.GetTiles())
            {
                // Every tile starts inactive, and CullLevel switches on only those near the view.
                tile.gameObject.SetActive(false);
                tiles[tile.data.position.index, tile.data.position.height] = tile;
            }
        }

        GameController.Instance.onBeginMusicSelect += OnBeginMusicSelect;
        GameController.Instance.onMusicSelected += OnEndMusicSelect;
    }

    /// <summary>
    /// Slides from no offset to musicSelectOffsetX. Unscaled time keeps the slide moving even when
    /// Time.timeScale is zero.
    /// </summary>
    private void OnBeginMusicSelect()
    {
        previousMusicSelectXOffset = 0f;
        targetMusicSelectXOffset = musicSelectOffsetX;
        musicSelectStartTime = Time.unscaledTime;
    }

    private void OnEndMusicSelect(MusicType music)
    {
        // Always slides back from the full offset. If selection ends before the inbound slide
        // completes, the offset jumps to musicSelectOffsetX first.
        previousMusicSelectXOffset = musicSelectOffsetX;
        targetMusicSelectXOffset = 0f;
        musicSelectStartTime = Time.unscaledTime;
    }

    private void Update()
    {
        // Example: with a start of 10 and musicSelectTime 1.5, at time 10.75 t is 0.5 and the
        // default offset gives -283.5. From 11.5 on, the target is held.
        if (Time.unscaledTime <= musicSelectStartTime + musicSelectTime)
        {
            float t = Mathf.InverseLerp(musicSelectStartTime, musicSelectStartTime + musicSelectTime, Time.unscaledTime);
            currentMusicSelectXOffset = Mathf.Lerp(previousMusicSelectXOffset, targetMusicSelectXOffset, t);
        }
        else
        {
            currentMusicSelectXOffset = targetMusicSelectXOffset;
        }
    }

    /// <summary>
    /// Uses LateUpdate so the offset Update computed this frame is already in place.
    /// </summary>
    private void LateUpdate()
    {
        if (GameController.Instance == null || GameController.Instance.state == GameState.Uninitialized)
        {
            return;
        }

        if (GameController.Instance.state != GameState.FinishedSuccess && GameController.Instance.state != GameState.FinishedFailed)
        {
            PositionCamera();
        }

        if (useCulling && GameController.Instance.state != GameState.FinishedFailed)
        {
            CullLevel();
        }
    }

    #endregion

    #region Private methods

    private void PositionCamera()
    {
        // track ball horizontally
        float ballX = GameController.Instance.ballController.ball.lineX;
        currentBase = GameController.Instance.ballController.GetLane();
        // when moving downwards, wait an additional amount of time since the ball is falling down
        float fallDelay = previousBase <= currentBase ? 0f : fallStartDelayTime;

        if (previousBase != currentBase && !switching)
        {
            laneSwitchStartTime = Time.time + fallDelay;
            switching = true;
        }

        // Once the start plus duration has passed, the switch is complete and previousBase adopts
        // the new lane. If the ball returns to previousBase mid-switch, switching clears so a
        // later change can restart timing.
        if (laneSwitchStartTime + laneSwitchDuration < Time.time)
        {
            switching = false;
            previousBase = currentBase;
        }
        else if (previousBase == currentBase)
        {
            switching = false;
        }

        // base vertically off the ball's assigned lane
        float t = Mathf.InverseLerp(laneSwitchStartTime, laneSwitchStartTime + laneSwitchDuration, Time.time);
        float previousBaseY = previousBase * ConfigDatabase.Instance.levelConfig.tileHeight;
        float currentBaseY = currentBase * ConfigDatabase.Instance.levelConfig.tileHeight;

        rawPosition.x = ballX;
        rawPosition.y = Mathf.Lerp(previousBaseY, currentBaseY, t);

        moverPosition.x = rawPosition.x + offset.x + currentMusicSelectXOffset;
        moverPosition.y = rawPosition.y + offset.y;

        // Overwrites the oldest entry of the ring buffer and wraps the index back to 0.
        previousPositions[currentIndex++] = moverPosition;
        if (currentIndex >= previousPositions.Length)
        {
            currentIndex = 0;
        }

        // average the previous position and the current position, then set
        positionSums.x = positionSums.y = positionSums.z = 0f;
        for (int i = 0; i < previousPositions.Length; ++i)
        {
            positionSums += previousPositions[i];
        }

        gameCamera.transform.position = positionSums / previousPositions.Length;
    }

    /// <summary>
    /// The view spans orthographicSize vertically and orthographicSize*aspect horizontally on each
    /// side of the camera, plus one tile of margin. Example: x 10, size 5, aspect 2, tileWidth 1
    /// gives cullMinX -1, cullMaxX 21, and index range -2..21. Only tiles inside the scanned index
    /// window are updated, and each is then tested by world position against the same bounds.
    /// </summary>
    private void CullLevel()
    {
        float tileWidth = ConfigDatabase.Instance.levelConfig.tileWidth;
        float tileHeight = ConfigDatabase.Instance.levelConfig.tileHeight;
        float cameraHeight = gameCamera.orthographicSize;
        Vector3 cameraPosition = gameCamera.transform.position;

        float cullMinX = cameraPosition.x - (cameraHeight * gameCamera.aspect) - tileWidth;
        float cullMaxX = cameraPosition.x + (cameraHeight * gameCamera.aspect) + tileWidth;
        float cullMinY = cameraPosition.y - cameraHeight - tileHeight;
        float cullMaxY = cameraPosition.y + cameraHeight + tileHeight;

        // The int cast truncates toward zero, and the extra -1 and +1 widen the window past that
        // rounding.
        int minIndexX = ((int)(cullMinX / tileWidth)) - 1;
        int maxIndexX = ((int)(cullMaxX / tileWidth));
        int minIndexY = ((int)(cullMinY / tileHeight));
        int maxIndexY = ((int)(cullMaxY / tileHeight)) + 1;

        int levelWidth = tiles.GetLength(0);
        int levelHeight = tiles.GetLength(1);

        for (int i = minIndexX; i <= maxIndexX; ++i)
        {
            for (int j = minIndexY; j <= maxIndexY; ++j)
            {
                // Indices outside the grid are skipped, which happens near the level edges.
                if (i < 0 || i >= levelWidth || j < 0 || j >= levelHeight)
                {
                    continue;
                }

                // A plain reference comparison detects an empty grid slot without going through
                // Unity's overloaded == operator.
                if (object.ReferenceEquals(tiles[i, j], null))
                {
                    continue;
                }

                tileReuse = tiles[i, j];
                if (cullMinX <= tileReuse.transform.position.x && tileReuse.transform.position.x <= cullMaxX &&
                    cullMinY <= tileReuse.transform.position.y && tileReuse.transform.position.y <= cullMaxY)
                {
                    // Tiles flagged hiddenByBeautify stay inactive even when in range.
                    tileReuse.gameObject.SetActive(!tileReuse.hiddenByBeautify);
                }
                else
                {
                    tileReuse.gameObject.SetActive(false);
                }
            }
        }
    }

    #endregion
}
