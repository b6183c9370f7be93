/*
 * Places machine prefabs on the level grid. Initialize spawns one at the start position and one
 * per end position, then listens for the ball finishing. Initialize must run before DropDownBall
 * or DropAnimationTime, because both use the start machine.
 */
using System.Collections.Generic;
using UnityEngine;

public class StartMachineController : MonoBehaviour
{
    public StartMachine machinePrefab;

    StartMachine startMachine;
    /// <summary>
    /// Keyed by end Position; Add throws if two end positions are equal.
    /// </summary>
    Dictionary<Position, StartMachine> endMachines = new Dictionary<Position, StartMachine>();

    public float DropAnimationTime
    {
        get
        {
            return startMachine.dropAnimationTime;
        }
    }

    public void Initialize()
    {
        float rootIndex = GameController.Instance.levelController.level.data.startPosition.index;
        int rootHeight = GameController.Instance.levelController.level.data.startPosition.height;

        startMachine = SpawnMachine(rootIndex, rootHeight);

        foreach (var endPosition in GameController.Instance.levelController.level.data.endPositions)
        {
            var machine = SpawnMachine(endPosition.index, endPosition.height);
            endMachines.Add(endPosition, machine);
        }

        GameController.Instance.onBallFinished += OnBallFinished;
    }

    /// <summary>
    /// With skipIntroAnim, the skip trigger is set right after the entrance trigger, in the same
    /// call.
    /// </summary>
    public void DropDownBall(bool skipIntroAnim)
    {
        startMachine.ComeInFull();

        if(skipIntroAnim == true)
        {
            SkipIntroAnim();
        }
    }

    public void SkipIntroAnim()
    {
        startMachine.SkipIntroAnim();
    }

    /// <summary>
    /// Reuses the machine whose end position equals the ball's position. Otherwise it spawns one
    /// there, and that machine is not added to the dictionary.
    /// </summary>
    void OnBallFinished()
    {
        StartMachine machine = null;
        if (endMachines.TryGetValue(GameController.Instance.ballController.ball.GetPosition(), out machine))
        {
            machine.ComeInEmpty();
        }
        else
        {
            machine = SpawnMachine(GameController.Instance.ballController.ball.GetPosition().index, GameController.Instance.ballController.ball.GetPosition().height);
            machine.ComeInEmpty();
        }
    }

    /// <summary>
    /// Parents the machine to this transform with unit scale, then sets its world position from
    /// grid units: index 3 with tile width 2 gives x 6.
    /// </summary>
    StartMachine SpawnMachine(float rootIndex, int rootHeight)
    {
        var spawnedMachine = Instantiate(machinePrefab);
        spawnedMachine.transform.SetParent(transform);
        spawnedMachine.transform.localScale = Vector3.one;

        float tileWidth = ConfigDatabase.Instance.levelConfig.tileWidth;
        float tileHeight = ConfigDatabase.Instance.levelConfig.tileHeight;

        float x = rootIndex * tileWidth;
        float y = rootHeight * tileHeight;

        spawnedMachine.transform.position = new Vector3(x, y, 0);

        return spawnedMachine;
    }
}
