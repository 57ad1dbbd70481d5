/// <summary>
/// One cell of a shelf's footprint, as an offset on the store grid, with ShelfDecorate.NodePointFlag
/// bits saying what the cell is for.
/// </summary>
public class BlockPoint
{
    public int x;
    public int y;
    public int flag;

    public BlockPoint(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    /// <summary>
    /// True when every bit of value is set in flag.
    /// </summary>
    public bool ContainFlag(int value)
    {
        return (flag & value) == value;
    }
}
