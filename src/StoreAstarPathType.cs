/// <summary>
/// Each route begins or ends at the door, which links shelf trips, resting and leaving.
/// </summary>
public enum StoreAstarPathType
{
    /// <summary>
    /// 用户从门口来到店内
    /// </summary>
    GotoStore,
    /// <summary>
    /// 从门口离开地图
    /// </summary>
    LeaveMap,
    /// <summary>
    /// 从门口去货架进行拿取 或者 整理
    /// </summary>
    GotoShelf,
    /// <summary>
    /// 从货架回到门口
    /// </summary>
    GotoDoor,
    /// <summary>
    /// 从门口回休息点
    /// </summary>
    DoorToRest,
}
