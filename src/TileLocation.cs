/// <summary>
/// A tile's grid coordinates; tiles are 200 units square. Equal by value.
/// </summary>
public class TileLocation
{
    public int x;
    public int y;

    public TileLocation(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public TileLocation Add(TileLocation other)
    {
        return new TileLocation(x + other.x, y + other.y);
    }

    public override bool Equals(object obj)
    {
        TileLocation other = obj as TileLocation;
        // Compares by coordinates. A null argument or an object of another type is unequal.
        return !ReferenceEquals(other, null) && other.x == x && other.y == y;
    }

    public override int GetHashCode()
    {
        // Equal locations give equal hashes, as Equals requires. The two large multipliers and XOR
        // mix the coordinates.
        return x * 73856093 ^ y * 19349663;
    }

    public static bool operator ==(TileLocation a, TileLocation b)
    {
        // ReferenceEquals keeps this from calling the operator again. Two nulls are equal, and
        // null against a non-null location is unequal.
        return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
    }

    public static bool operator !=(TileLocation a, TileLocation b)
    {
        return !(a == b);
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
