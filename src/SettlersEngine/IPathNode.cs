/*
 * Path-node contract: walkability is judged against a caller-supplied context object.
 */
using System;

namespace SettlersEngine
{
    public interface IPathNode<TUserContext>
    {
        Boolean IsWalkable(TUserContext inContext);
    }
}
