/// <summary>
/// Inputs of one daily challenge level: the generator seed, the share of easy, medium and hard
/// sections, the tile and coin amounts and the chosen difficulty.
/// </summary>
public class DailyChallengeData
{
    public int seed;
    public float easy;
    public float medium;
    public float hard;
    public int tiles;
    public int coins;
    public DailyChallengeDifficulty difficulty;

    public DailyChallengeData(int seed, float easy, float medium, float hard, int tiles, int coins, DailyChallengeDifficulty difficulty)
    {
        this.seed = seed;
        this.easy = easy;
        this.medium = medium;
        this.hard = hard;
        this.tiles = tiles;
        this.coins = coins;
        this.difficulty = difficulty;
    }
}
