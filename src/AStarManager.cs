/*
 * Keeps a width-by-height walkability grid, builds a SpatialAStar from it and maps grid cells to
 * world space on the XZ plane. The serialized nodes flags feed InitMap, which creates aStar;
 * FindPath, CloneAstar and FindBuiltInCachePath dereference aStar, so InitMap must run first.
 * Setting size or a pivot raises m_Changed, and the next Update recomputes m_offset, which every
 * world conversion reads.
 */
using UnityEngine;
using System;
using SettlersEngine;
using System.Collections.Generic;

public class AStarManager : MonoBehaviour 
{

    public bool IsShowGizmos = false; 
    public float gizmosY;
    public Color gizmosColor = new Color(0, 1, 0, 1);
    public Color gizmosWallColor = new Color(1, 0, 0, 1);

    /// <summary>
    /// Raised by every setter and cleared in Update, so a new size or pivot reaches m_offset on the
    /// next frame, or at once if InitMap runs.
    /// </summary>
    private bool m_Changed;

	[SerializeField]
	private int m_width=10;
	[SerializeField]
	private int m_height=10;
	[SerializeField]
	private float m_size=1;
	[SerializeField]
	private Vector2 m_offset;
	[SerializeField]
	private int m_PivotX = 0;
	[SerializeField]
	private int m_PivotY = 0;

	public int width {
		get { return m_width; }
		set {
			m_width = value;
			m_Changed = true;
		}
	}
	public int height {
		get { return m_height; }
		set {
			m_height = value;
			m_Changed = true;
		}
	}
	public float size {
		get { return m_size; }
		set {
			m_size = value;
			m_Changed = true;
		}
	}
	public Vector2 offset {
		get { return m_offset; }
	}
	public int pivotX {
		get { return m_PivotX; }
		set {
			m_PivotX = value;
			m_Changed = true;
		}
	}
	public int pivotY {
		get { return m_PivotY; }
		set {
			m_PivotY = value;
			m_Changed = true;
		}
	}
	
	/// <summary>
	/// Wall flags in row-major order: cell (x, y) is at y * width + x, and true makes it a wall;
	/// InitMap reads width * height entries.
	/// </summary>
	public bool[] nodes;

    public SpatialAStar<AStarPathNode, object> aStar;


    [Serializable]
    public class NodePoint
    {
        public string name;
        public int x;
        public int y;
    }

    public List<NodePoint> nodePoints = new List<NodePoint>();

    void Update()
    {
        if (m_Changed)
        {
            m_Changed = false;
            UpdateOffset();
        }
    }


    /// <summary>
    /// Goes through the setters, so m_Changed is raised, then rebuilds the grid; nodes must already
    /// hold width * height flags.
    /// </summary>
    public void InitMap(int width, int height)
    {
        this.width = width;
        this.height = height;
        InitMap();
    }


    public void InitMap()
    {
        // The local array shadows the nodes field, which is read below as this.nodes.
        AStarPathNode[,] nodes = new AStarPathNode[width, height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                nodes[x, y] = new AStarPathNode()
                {
                    pos = new Point(x, y),
                    IsWall = this.nodes[y * width + x]
                };
            }
        }

		aStar = new SpatialAStar<AStarPathNode, object>(nodes);

        UpdateOffset();
    }

    private void UpdateOffset()
    {
        Vector3 position = transform.position;
		// The offset shifts the grid by whole cells: with size 2 and pivot (3, 1), m_offset is
		// (-6, -2), and because the conversions subtract it, cell (0, 0) is centred 7 units along
		// x and 3 along z from the transform.
		m_offset = new Vector2(-size * m_PivotX, -size * m_PivotY);
    }

    public NodePoint FindSingleNode(string name)
    {
        for (int i = 0; i < nodePoints.Count; i++)
        {
            NodePoint np = nodePoints[i];
            if (np.name.StartsWith(name))
            {
                return np;
            }
        }
        return null;
    }

    public List<NodePoint> FindNode(string name)
    {
        // Unlike FindSingleNode, this matches the text anywhere in the name and returns every
        // match, or an empty list.
        List<NodePoint> result = nodePoints.FindAll((o) => o.name.Contains(name));

        return result;
    }

    public List<Point> FindNodePoint(string name)
    {
        List<Point> result = new List<Point>();

        List<NodePoint> nodePoints = FindNode(name);
        for (int i = 0; i < nodePoints.Count; i++)
        {
            result.Add(new Point(nodePoints[i].x, nodePoints[i].y));
        }
        return result;
    }

    public bool FindPath(bool isOutside,int x,int y,int tx,int ty,out List<Point> path)
    {
        path = aStar.ConvertPath(aStar.Search(
        new Point()
        {
            x = x,
            y = y
        },
        new Point()
        {
            x = tx,
            y = ty
        }, null));

        return path != null;
    }

    public Vector3 LocalToWorld(Point point)
    {
        Vector3 position = transform.position;
        // Cell centre lies half a cell in from the grid corner, with grid x on world x and grid y
        // on world z, at height position.y + gizmosY.
        float x = position.x + size * 0.5f + point.x * size - m_offset.x;
        float y = position.y + gizmosY;
        float z = position.z + size * 0.5f + point.y * size - m_offset.y;

        Vector3 result = new Vector3(x,y,z);

        return result;
    }

    //world to local
    public bool WorldToLocal(Vector3 position,out Point point)
    {
        Vector3 localPosition = transform.position;
        // Scans every cell in row order and returns the first whose bounds hold the point, so the
        // cost grows with width * height.
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                Bounds bounds = GetGlobalBound(x, y);
                // Moving the point to the cell's centre height makes the test depend on x and z
                // only.
                position.y = bounds.center.y;
                if (bounds.Contains(position))
                {
                    point = new Point(x, y);
                    return true;
                }
            }
        }
        point = new Point();
        return false;
    }


    //local to world
    public Vector3 LocalToWorld(int x,int y)
    {
        Vector3 position = transform.position;
        float xx = position.x + size * 0.5f + x * size - m_offset.x;
        float yy = position.y + gizmosY;
        float zz = position.z + size * 0.5f + y * size - m_offset.y;

        Vector3 result = new Vector3(xx, yy, zz);

        return result;
    }

	public bool HitPlane(Camera camera,out Point point, out Vector3 world)
	{
		point = new Point ();
		world = Vector3.zero;

		float distance = 0;
		Vector3 value = new Vector3();

		Ray ray = camera.ScreenPointToRay (Input.mousePosition);
		// The ray is cut with the horizontal plane through the world origin, not with one at the
		// grid's own height.
		Plane plane = new Plane(Vector3.up, Vector3.zero);
		if (plane.Raycast (ray, out distance)) 
		{
			float xx = width;
			float yy = height;
			float intervalSize = size;

            // world is set before the grid lookup, so a hit outside the grid still returns the
            // plane point alongside false.
            world = ray.origin + ray.direction * distance;
			if (WorldToLocal(world, out point)) 
			{
				return true;
			}
		}

		return false;
	}

    public Bounds GetGlobalBound(int x, int y)
    {
        Vector3 position = transform.position;

        Vector3 pos = new Vector3(
            position.x + size * 0.5F + x * size - m_offset.x,
            position.y + gizmosY,
            position.z + size * 0.5F + y * size - m_offset.y);


        Bounds bound = new Bounds(pos, new Vector3(size, size, size));
        return bound;
    }

    public SpatialAStar<AStarPathNode, object> CloneAstar()
    {
        // Copies only the wall flags from the current aStar into new nodes of the same dimensions,
        // so the two instances share no nodes.
        AStarPathNode[,] nodes = new AStarPathNode[aStar.Width, aStar.Height];
        for (int y = 0; y < aStar.Height; y++)
        {
            for (int x = 0; x < aStar.Width; x++)
            {
                nodes[x, y] = new AStarPathNode()
                {
                    pos = new Point(x, y),
                    IsWall = aStar.IsWall(x, y, null)
                };
            }
        }

        SpatialAStar<AStarPathNode, object> result = new SpatialAStar<AStarPathNode, object>(nodes);
        return result;
    }



    public List<AStarCachePath> cachePaths = new List<AStarCachePath>();




    /// <summary>
    /// 预先生成寻路缓存
    /// </summary>
    public void FindBuiltInCachePath(bool isOutside)
    {
        // Only the outside case builds anything. Each call appends, so a second call adds
        // duplicate routes.
        if (isOutside)
        {
            List<SettlersEngine.Point> nodes;
            // Each endpoint is the first name match; if no node point's name contains the text,
            // indexing [0] throws ArgumentOutOfRangeException.
            Point start = FindNodePoint("出生点")[0];
            Point end = FindNodePoint("大门")[0];
            if (FindPath(isOutside, start.x, start.y, end.x, end.y, out nodes))
            {
                cachePaths.Add(new AStarCachePath(isOutside, start,end,nodes));
            }
            else
            {
                // A failed search is logged and skipped, so the later routes are still built.
                Debug.LogError("无法找到路径");
            }

            start = FindNodePoint("大门")[0];
            end = FindNodePoint("离开点")[0];
            if (FindPath(isOutside, start.x, start.y, end.x, end.y, out nodes))
            {
                cachePaths.Add(new AStarCachePath(isOutside, start, end, nodes));
            }
            else
            {
                Debug.LogError("无法找到路径");
            }

            List<Point> endList = FindNodePoint("休息点");
            // Adds one route from the first "大门" match to every point whose name contains "休息点".
            for (int i = 0; i < endList.Count; i++)
            {
                start = FindNodePoint("大门")[0];
                end = endList[i];
                if (FindPath(isOutside, start.x, start.y, end.x, end.y, out nodes))
                {
                    cachePaths.Add(new AStarCachePath(isOutside, start, end, nodes));
                }
                else
                {
                    Debug.LogError("无法找到路径");
                }
            }
        }
    }
}
