/// <summary>
/// Right and Left have no summary. Values run 0 to 3 in declaration order.
/// </summary>
public enum DecorateDirection
{
    /// <summary>
    /// 面向玩家
    /// </summary>
    Front,
    Right,
    /// <summary>
    /// 面向镜头
    /// </summary>
    Back,
    Left,
}
