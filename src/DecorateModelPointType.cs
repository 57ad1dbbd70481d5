/// <summary>
/// Marks each model point for pathing: Block points stop passage and Stand points allow it.
/// </summary>
public enum DecorateModelPointType
{
    /// <summary>
    /// 不可穿越点
    /// </summary>
    Block,
    /// <summary>
    /// 可穿越点
    /// </summary>
    Stand
}
