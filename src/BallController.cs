using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the ball one tile forward on every beat. A tap (Jump), or the end of a hold (HoldUp),
/// makes the next move climb one height; the ball lands on the highest tile of the next column at
/// or below that height. No tile there, or a spike, ends the run unless a shield takes the hit or
/// DebugInvincible is on. HoldDown starts a hold without moving the ball.
/// </summary>
public class BallController : MonoBehaviour, IInputListener, IBeatListener
{
    public Ball ballPrefab;
    [HideInInspector]
    public Ball ball;
    /// <summary>
    /// Largest gap in seconds between a tap and its beat that still counts as on the beat.
    /// </summary>
    public float Epsilon = 0.1f;
    public bool DebugInvincible;

    /// <summary>
    /// Lane type of the lane reached, sent on landing in a new lane.
    /// </summary>
    public Action<LaneType> onLaneChange = lane => { };
    /// <summary>
    /// Lane types left and aimed at, sent when a jump starts towards another lane.
    /// </summary>
    public Action<LaneType, LaneType> onLaneChangeFromTo = (from, to) => { };
    public Action<BallAction> onBallAction = action => { };
    /// <summary>
    /// Sent with the delay in seconds after which the left glass tile smashes.
    /// </summary>
    public Action<float> onGlassTileBreakEvent = delay => { };

    /// <summary>
    /// Time of the beat nearest to the last jump input.
    /// </summary>
    public float BeatTime { get; private set; }
    /// <summary>
    /// Time of the last jump input.
    /// </summary>
    public float JumpTime { get; private set; }

    private bool jumpPending;
    private Vector3 moveFrom;
    private Vector3 moveTo;
    private float moveStartTime;
    private float moveDuration = 0.25f;

    public void SpawnBall(Position position)
    {
        ball = Instantiate(ballPrefab);
        ball.transform.SetParent(transform);
        ball.SetPosition(position);
        moveFrom = moveTo = WorldPosition(position);
        ball.transform.position = moveTo;
        ball.lineX = moveTo.x;
    }

    /// <summary>
    /// Base height of the ball's lane, in tile heights.
    /// </summary>
    public int GetLane()
    {
        return LaneCalculator.GetLaneHeightForTileHeight(ball.GetPosition().height, ConfigDatabase.Instance.levelConfig);
    }

    public void InputOccured(InputEventType inputType)
    {
        if (GameController.Instance.state != GameState.Playing)
        {
            return;
        }
        switch (inputType)
        {
            case InputEventType.Jump:
                RegisterJump();
                break;
            case InputEventType.HoldUp:
                RegisterJump();
                break;
        }
    }

    private void RegisterJump()
    {
        jumpPending = true;
        JumpTime = GameController.Instance.inputController.PressTime;
        BeatTime = BeatController.Instance.Timeline.GetNearestBeatTime(JumpTime);
    }

    public void Play(float beatLength)
    {
        moveDuration = beatLength * 0.5f;
    }

    public void Stop()
    {
        jumpPending = false;
    }

    public void EnteringBeat(int beatIndex, float beatTime)
    {
    }

    public void LeavingBeat(int beatIndex, float beatTime)
    {
    }

    public void Beat(int beatIndex, float beatTime)
    {
        StartCoroutine(MoveOnBeat(beatTime));
    }

    /// <summary>
    /// Without a jump pending the move waits up to Epsilon after the beat, so a tap that late,
    /// still nearest to this beat, makes this move the jump.
    /// </summary>
    private IEnumerator MoveOnBeat(float beatTime)
    {
        while (!jumpPending && Time.time < beatTime + Epsilon)
        {
            yield return null;
        }
        if (GameController.Instance.state != GameState.Playing)
        {
            yield break;
        }
        Position from = ball.GetPosition();
        int targetHeight = from.height + (jumpPending ? 1 : 0);
        jumpPending = false;
        var config = ConfigDatabase.Instance.levelConfig;
        var levelController = GameController.Instance.levelController;
        LaneType fromLane = LaneCalculator.GetDifficultyForHeight(from.height, config);

        Tile leftTile = levelController.level.GetTile(from.index, from.height);
        Tile landing = levelController.GetLandingTile(from.index + 1, targetHeight);
        int landingHeight = landing != null ? landing.data.position.height : from.height;
        LaneType toLane = LaneCalculator.GetDifficultyForHeight(landingHeight, config);
        if (landingHeight > from.height && toLane != fromLane)
        {
            onLaneChangeFromTo(fromLane, toLane);
        }

        if (leftTile != null && leftTile.data.type == TileType.GlassBreak)
        {
            leftTile.hiddenByBeautify = true;
            leftTile.gameObject.SetActive(false);
            onGlassTileBreakEvent(moveDuration);
        }

        MoveTo(new Position(from.index + 1, landingHeight));
        if (landing == null)
        {
            // Past the last column nothing can carry the ball any more.
            if (from.index + 1 >= levelController.level.data.tiles.GetLength(0) || !AbsorbDeath())
            {
                GameController.Instance.BallDied();
            }
            yield break;
        }

        if (landingHeight > from.height)
        {
            onBallAction(new BallAction(BallActionType.JumpUp));
        }
        else if (landingHeight < from.height)
        {
            onBallAction(new BallAction(BallActionType.JumpForward));
        }
        else
        {
            onBallAction(new BallAction(BallActionType.Step));
        }

        if (landing.data.type == TileType.Spike && !AbsorbDeath())
        {
            GameController.Instance.BallDied();
            yield break;
        }

        levelController.onJumpedOnTile(landing);
        if (landing.data.type == TileType.GlassBreak)
        {
            levelController.onGlassTileCrackEvent();
        }
        GameController.Instance.BallLanded(landing);
        if (toLane != fromLane)
        {
            onLaneChange(toLane);
        }
        if (landing.data.type == TileType.End)
        {
            GameController.Instance.BallFinished();
        }
    }

    /// <summary>
    /// A shield, or DebugInvincible, lets the ball pass a gap or a spike; the shield is used up.
    /// </summary>
    private bool AbsorbDeath()
    {
        if (DebugInvincible)
        {
            return true;
        }
        var playStats = GameController.Instance.PlayStats;
        if (playStats.shields > 0)
        {
            playStats.shields--;
            GameController.Instance.onRefreshShieldCounter();
            return true;
        }
        return false;
    }

    private void MoveTo(Position position)
    {
        ball.SetPosition(position);
        moveFrom = ball.transform.position;
        moveTo = WorldPosition(position);
        moveStartTime = Time.time;
    }

    private Vector3 WorldPosition(Position position)
    {
        var config = ConfigDatabase.Instance.levelConfig;
        return new Vector3(position.index * config.tileWidth, position.height * config.tileHeight, 0);
    }

    void Update()
    {
        if (ball == null)
        {
            return;
        }
        float t = Mathf.Clamp01((Time.time - moveStartTime) / moveDuration);
        ball.transform.position = Vector3.Lerp(moveFrom, moveTo, t);
        ball.lineX = ball.transform.position.x;
    }
}
