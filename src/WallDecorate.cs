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
