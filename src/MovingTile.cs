/// <summary>
/// Pairs a tile's data with a Left or Right direction state.
/// </summary>
public class MovingTile
{
    public TileData tile;
    public State state;

    public MovingTile(TileData tile, State state)
    {
        this.tile = tile;
        this.state = state;
    }

    public enum State
    {
        Left,
        Right,
    }
}
