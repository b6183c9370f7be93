using System;

/// <summary>
/// A tile cell in a level: index counts columns along the run, height counts rows upwards. Two
/// positions with the same index and height are equal, so fresh copies work as dictionary keys.
/// </summary>
[Serializable]
public struct Position
{
    public int index;
    public int height;

    public Position(int index, int height)
    {
        this.index = index;
        this.height = height;
    }

    public override bool Equals(object obj)
    {
        return obj is Position && ((Position)obj).index == index && ((Position)obj).height == height;
    }

    public override int GetHashCode()
    {
        return index * 397 ^ height;
    }
}
