/// <summary>
/// Separates shelf decorations from wall-mounted decorations.
/// </summary>
public enum DecorateType
{
    /// <summary>
    /// 货架
    /// </summary>
    Shelf,
    /// <summary>
    /// 墙面
    /// </summary>
    Wall,
}
