// One cell of the A* grid: its position and whether it is a wall.
using System;

namespace SettlersEngine
{
    public class AStarPathNode : IPathNode<object>, IIndexedObject
    {
        public int x;
        public int y;
        public bool IsWall;

        /// <summary>
        /// The same cell as x and y; setting it copies the coordinates.
        /// </summary>
        public Point pos
        {
            get { return new Point(x, y); }
            set
            {
                x = value.x;
                y = value.y;
            }
        }

        public int Index { get; set; }

        public Boolean IsWalkable(object inContext)
        {
            return !IsWall;
        }
    }
}
