/// <summary>
/// Values follow declaration order, with Idle as 0.
/// </summary>
public enum ClerkAnimationType
{
    /// <summary>
    /// 站立
    /// </summary>
    Idle,
    /// <summary>
    /// 移动
    /// </summary>
    Run,
    /// <summary>
    /// 拿取
    /// </summary>
    Collect,
    /// <summary>
    /// 上架
    /// </summary>
    Shelf,
    /// <summary>
    /// 整理
    /// </summary>
    Clear,
}
