// A* search over a 2D grid of path nodes indexed [x, y]. Moves go to the 8 neighbours; a diagonal
// step is taken only when both cells beside it are open, so paths never cut a wall's corner.
using System;
using System.Collections.Generic;

namespace SettlersEngine
{
    public class SpatialAStar<TPathNode, TUserContext> where TPathNode : IPathNode<TUserContext>
    {
        // Step costs: 10 straight, 14 diagonal (about 10 * sqrt 2).
        private const int StraightCost = 10;
        private const int DiagonalCost = 14;

        private static readonly int[] StepX = { 0, 1, 0, -1, 1, 1, -1, -1 };
        private static readonly int[] StepY = { 1, 0, -1, 0, 1, -1, 1, -1 };

        private TPathNode[,] mGrid;

        public SpatialAStar(TPathNode[,] grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }
            mGrid = grid;
        }

        public int Width
        {
            get { return mGrid.GetLength(0); }
        }

        public int Height
        {
            get { return mGrid.GetLength(1); }
        }

        /// <summary>
        /// True for a blocked cell, a missing node, or a cell outside the grid.
        /// </summary>
        public bool IsWall(int x, int y, TUserContext inContext)
        {
            return IsBlocked(mGrid, x, y, inContext);
        }

        public void UpdateSearchSpace(int x, int y, TPathNode node)
        {
            mGrid[x, y] = node;
        }

        /// <summary>
        /// Replaces the whole grid; its size becomes the new Width and Height.
        /// </summary>
        public void UpdateSearchSpace(TPathNode[,] grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }
            mGrid = grid;
        }

        /// <summary>
        /// The cells from start to end, both included, or null when there is no path. The start
        /// cell may itself be a wall (an agent can stand where a wall was just placed); the end
        /// cell must be open. Each call keeps its own search state, so searches may run on several
        /// threads at once.
        /// </summary>
        public Point[] Search(Point inStartNode, Point inEndNode, TUserContext inContext)
        {
            TPathNode[,] grid = mGrid;
            int width = grid.GetLength(0);
            int height = grid.GetLength(1);

            if (!IsInside(width, height, inStartNode.x, inStartNode.y))
            {
                return null;
            }
            if (IsBlocked(grid, inEndNode.x, inEndNode.y, inContext))
            {
                return null;
            }

            int start = inStartNode.y * width + inStartNode.x;
            int end = inEndNode.y * width + inEndNode.x;

            int[] cost = new int[width * height];
            int[] parent = new int[width * height];
            bool[] closed = new bool[width * height];
            for (int i = 0; i < cost.Length; i++)
            {
                cost[i] = int.MaxValue;
                parent[i] = -1;
            }

            // Ordered by estimated total, then by estimate to the end, so ties favour cells nearer
            // the end.
            PriorityQueue<int, (int, int)> open = new PriorityQueue<int, (int, int)>();
            cost[start] = 0;
            int startEstimate = Estimate(inStartNode.x, inStartNode.y, inEndNode.x, inEndNode.y);
            open.Enqueue(start, (startEstimate, startEstimate));

            while (open.Count > 0)
            {
                int current = open.Dequeue();
                if (closed[current])
                {
                    continue;
                }
                if (current == end)
                {
                    return BuildPath(parent, end, width);
                }
                closed[current] = true;

                int cx = current % width;
                int cy = current / width;
                for (int d = 0; d < StepX.Length; d++)
                {
                    int nx = cx + StepX[d];
                    int ny = cy + StepY[d];
                    if (IsBlocked(grid, nx, ny, inContext))
                    {
                        continue;
                    }
                    bool isDiagonal = StepX[d] != 0 && StepY[d] != 0;
                    if (isDiagonal && (IsBlocked(grid, nx, cy, inContext) || IsBlocked(grid, cx, ny, inContext)))
                    {
                        continue;
                    }

                    int next = ny * width + nx;
                    if (closed[next])
                    {
                        continue;
                    }
                    int newCost = cost[current] + (isDiagonal ? DiagonalCost : StraightCost);
                    if (newCost < cost[next])
                    {
                        cost[next] = newCost;
                        parent[next] = current;
                        int estimate = Estimate(nx, ny, inEndNode.x, inEndNode.y);
                        open.Enqueue(next, (newCost + estimate, estimate));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The result of Search as a list, or null when Search found no path.
        /// </summary>
        public List<Point> ConvertPath(Point[] inPath)
        {
            if (inPath == null)
            {
                return null;
            }
            return new List<Point>(inPath);
        }

        private static bool IsInside(int width, int height, int x, int y)
        {
            return x >= 0 && y >= 0 && x < width && y < height;
        }

        private static bool IsBlocked(TPathNode[,] grid, int x, int y, TUserContext inContext)
        {
            if (!IsInside(grid.GetLength(0), grid.GetLength(1), x, y))
            {
                return true;
            }
            TPathNode node = grid[x, y];
            if (node == null)
            {
                return true;
            }
            return !node.IsWalkable(inContext);
        }

        // Octile distance: the cheapest cost with no walls in the way.
        private static int Estimate(int x, int y, int tx, int ty)
        {
            int dx = Math.Abs(tx - x);
            int dy = Math.Abs(ty - y);
            return StraightCost * Math.Max(dx, dy) + (DiagonalCost - StraightCost) * Math.Min(dx, dy);
        }

        private static Point[] BuildPath(int[] parent, int end, int width)
        {
            List<Point> path = new List<Point>();
            for (int i = end; i != -1; i = parent[i])
            {
                path.Add(new Point(i % width, i / width));
            }
            path.Reverse();
            return path.ToArray();
        }
    }
}
