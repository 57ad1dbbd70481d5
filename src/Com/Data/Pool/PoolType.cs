/*
 * Pool categories: plain objects, GameObjects and MonoBehaviour components.
 */
namespace Com.Data.Pool
{
    /// <summary>
    /// 缓存池类别:IObject类型、GameObject类型、MonoBehaviour类型
    /// </summary>
    public enum PoolType
    {
        OBJECT,
        GAMEOBJECT,
        MONOBEHAVIOR
    }
}
