/// <summary>
/// A move of the ball, reported through BallController.onBallAction.
/// </summary>
public class BallAction
{
    public BallActionType action;

    public BallAction(BallActionType action)
    {
        this.action = action;
    }
}
