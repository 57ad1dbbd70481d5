// A grid cell (x, y) used by the A* code, the queues and the saves. Compared by value.
using System;

namespace SettlersEngine
{
    /// <summary>
    /// Holds a cell as two public ints. Equals, GetHashCode and == all compare x and y, so two
    /// separate instances of one cell match in lists and comparisons. The copy constructor gives a
    /// new instance that callers can change without touching the source.
    /// </summary>
    [Serializable]
    public class Point
    {
        public int x;
        public int y;

        public Point()
        {
        }

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The other point must not be null, since its fields are read directly.
        /// </summary>
        public Point(Point other)
        {
            x = other.x;
            y = other.y;
        }

        public override bool Equals(object obj)
        {
            Point other = obj as Point;
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            return x == other.x && y == other.y;
        }

        public override int GetHashCode()
        {
            // For example, (2, 3) gives 794 ^ 3 = 793, and equal cells always hash alike.
            return (x * 397) ^ y;
        }

        public static bool operator ==(Point a, Point b)
        {
            // The same reference is equal before any field is read, and this includes both sides
            // being null.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Point a, Point b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
