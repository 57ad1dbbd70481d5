using UnityEngine;

/// <summary>
/// Wall item pinned to the floor's top edge. Left runs along the max-x edge; every other direction
/// runs along the min-z edge.
/// </summary>
public class WallDecorate : DecorateObject {

    public float[] placement;
    public Vector3 cachePosition;

    public WallDecorate()
    {
        // Indices 3 to 5 receive the Euler angles from UpdateRotation.
        placement = new float[6];
    }

    public override void InitOnBuild(DecorateDirection direction)
    {
        base.InitOnBuild(direction);
    }

    public void ResetPosition()
    {
        if (cacheGameObject)
            cacheGameObject.transform.position = cachePosition;
    }

    public override void RunInBackground(bool isBackground)
    {
        base.RunInBackground(isBackground);
        if (isRunInBackground == false)
        {
            SetPosition(cacheStore, x, y, this.direction);
        }
    }

    public override void SetColor(params float[] colorArr)
    {
        // Pure white is turned into 0.5 grey before the base sees it. The caller's array is
        // changed in place.
        if (colorArr[0] == 1 && colorArr[1] == 1 && colorArr[2] == 1)
        {
            colorArr[0] = 0.5f;
            colorArr[1] = 0.5f;
            colorArr[2] = 0.5f;
        }
        base.SetColor(colorArr);
        if (cacheBBC)
        {
            cacheBBC.renderer.material.color = new Color(colorArr[0], colorArr[1], colorArr[2]);
        }
    }

    public void SetPosition(PlayerStore store, int x, int y, DecorateDirection direction)
    {
        this.x = x;
        this.y = y;
        this.direction = direction;
        UpdateRotation(direction);

        if(cacheGameObject)
        {
            if(direction == DecorateDirection.Left)
            {
                float cachedSize = store.insideAstar.size;
                var bounds = store.Obj_Floor.renderer.bounds;
                // z steps one cell per x index from min.z. With size 1 and min.z 0, x=3 gives z 3.
                var newPos = new Vector3(bounds.max.x, bounds.max.y, bounds.min.z + cachedSize * (x));
                cacheGameObject.transform.position = newPos;
            }
            else
            {
                float cachedSize = store.insideAstar.size;
                var bounds = store.Obj_Floor.renderer.bounds;
                // x counts back from max.x by (12 - y) cells. With size 1 and max.x 12, y=11 gives
                // 11 and y=0 gives 0.
                var newPos = new Vector3(bounds.max.x - (cachedSize * (11 - y) + cachedSize), bounds.max.y, bounds.min.z);
                cacheGameObject.transform.position = newPos;
            }
        }

    }

    /// <summary>
    /// -90 about X stands the model upright. Every direction other than Front adds -90 about Y.
    /// </summary>
    public void UpdateRotation(DecorateDirection dir)
    {
        if (dir == DecorateDirection.Front)
        {
            if (cacheGameObject)
                cacheGameObject.transform.localEulerAngles = new Vector3(-90, 0, 0);
            placement[3] = -90;
            placement[4] = 0;
            placement[5] = 0;
        }
        else
        {
            if (cacheGameObject)
                cacheGameObject.transform.localEulerAngles = new Vector3(-90, -90, 0);
            placement[3] = -90;
            placement[4] = -90;
            placement[5] = 0;
        }
    }

    public override bool IsOverlap(DecorateObject other)
    {
        // Only wall items on the same x and y collide; direction is not compared.
        if (other is WallDecorate && other.x == x && other.y == y)
            return true;

        return false;
    }

    public Vector3 HitPanel(PlayerStore store)
    {
        var planeBounds = store.Obj_Floor.renderer.bounds;
        Vector3 mousePosition = Input.mousePosition;
        Camera cam = RuntimeGame.inst.mainCamera;
        Ray ray = cam.ScreenPointToRay(mousePosition);
        float cachedSize = store.insideAstar.size;

        float distance = 0;
        Plane plane = new Plane(new Vector3(0, 1, 0), planeBounds.max);
        // Plane.Raycast fails for a parallel ray or a plane behind the camera. Vector3.zero is
        // then returned, which looks the same as a hit at the origin.
        if (plane.Raycast(ray, out distance))
        {
            var newPos = ray.GetPoint(distance);
            return newPos;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Wall slot under the mouse on the left wall (the floor's max-x edge), or -1. Slots count one
    /// cell each from min.z, as SetPosition places Left items, and the wall is wallCells long (8,
    /// 10 or 12 by store level). hitPosition is the point on the wall plane, or Vector3.zero when
    /// the plane is missed. With clamp, a hit past either end gives the end slot instead of -1.
    /// </summary>
    public int HitTestLeftWall(PlayerStore store, int wallCells, out Vector3 hitPosition, bool clamp)
    {
        var bounds = store.Obj_Floor.renderer.bounds;
        float cachedSize = store.insideAstar.size;
        // The wall's inner face looks toward -x, so only rays going +x can meet it.
        if (!HitWallPlane(store, Vector3.right, out hitPosition))
            return -1;
        int index = Mathf.FloorToInt((hitPosition.z - bounds.min.z) / cachedSize);
        return WallSlot(index, wallCells, clamp);
    }

    /// <summary>
    /// Wall slot under the mouse on the front wall (the floor's min-z edge), or -1. Slots are grid
    /// columns as SetPosition places Front items: slot 11 is the cell at max.x, and the wall runs
    /// wallCells cells back from there, so 12 - wallCells is the first slot. Slots 8 and 9 are the
    /// door; they are returned like any other and the caller refuses them.
    /// </summary>
    public int HitTestFrontWall(PlayerStore store, int wallCells, out Vector3 hitPosition, bool clamp)
    {
        var bounds = store.Obj_Floor.renderer.bounds;
        float cachedSize = store.insideAstar.size;
        // The wall's inner face looks toward +z, so only rays going -z can meet it.
        if (!HitWallPlane(store, new Vector3(0, 0, -1), out hitPosition))
            return -1;
        // Cells counted from max.x: 0 is the cell ending at max.x, which is slot 11.
        int fromEnd = Mathf.FloorToInt((bounds.max.x - hitPosition.x) / cachedSize);
        int slot = WallSlot(fromEnd, wallCells, clamp);
        return slot == -1 ? -1 : 11 - slot;
    }

    /// <summary>
    /// Casts the mouse ray from the main camera at the wall plane on the floor edge the outward
    /// normal points to. A hit counts only above the floor top and from inside the store.
    /// </summary>
    bool HitWallPlane(PlayerStore store, Vector3 outward, out Vector3 hitPosition)
    {
        hitPosition = Vector3.zero;
        var bounds = store.Obj_Floor.renderer.bounds;
        Ray ray = RuntimeGame.inst.mainCamera.ScreenPointToRay(Input.mousePosition);
        Vector3 dir = ray.direction;
        if (dir.x * outward.x + dir.y * outward.y + dir.z * outward.z <= 0)
            return false;
        // The plane passes through the floor's max-x corner for the left wall and its min-z
        // corner for the front wall.
        Vector3 edge = outward.x > 0 ? bounds.max : bounds.min;
        Plane plane = new Plane(outward, edge);
        float distance;
        if (!plane.Raycast(ray, out distance))
            return false;
        hitPosition = ray.GetPoint(distance);
        if (hitPosition.y < bounds.max.y)
            return false;
        return true;
    }

    static int WallSlot(int index, int wallCells, bool clamp)
    {
        if (index >= 0 && index < wallCells)
            return index;
        if (clamp && wallCells > 0)
            return Mathf.Clamp(index, 0, wallCells - 1);
        return -1;
    }

    public override bool IsOutsideStore(PlayerStore store)
    {
        return false;
    }

    public override void UpdateItemPlacement()
    {
        base.UpdateItemPlacement();
        SetPosition(cacheStore, x, y, direction);
    }

    public override WidgetFeature Save()
    {
        var ret = new WidgetFeature();
        return ret;
    }

    public override void Load(WidgetFeature _save)
    {
        
    }
}
