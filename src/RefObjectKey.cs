/// <summary>
/// Integer index constants for reference slots, grouped by kind; Cargo holds one.
/// </summary>
public static class RefObjectKey
{
    public struct Cargo
    {
        //货架 ref[物品类];
        public const int Chelf = 0;
    }
}
