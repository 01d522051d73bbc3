/*
 * Integer cell coordinates of the physics broadphase grid. Two values are equal when both x and y
 * match, and the hash mixes both, so Int2 can key dictionaries and sets.
 */
using System;

public struct Int2 : IEquatable<Int2>
{
    public int x;
    public int y;

    public static readonly Int2 zero = new Int2(0, 0);

    public Int2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public bool Equals(Int2 other)
    {
        return x == other.x && y == other.y;
    }

    public override bool Equals(object obj)
    {
        return obj is Int2 && Equals((Int2)obj);
    }

    public override int GetHashCode()
    {
        return (x * 73856093) ^ (y * 19349663);
    }

    public static bool operator ==(Int2 a, Int2 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(Int2 a, Int2 b)
    {
        return !(a == b);
    }
}
