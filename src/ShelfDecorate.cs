/*
 * Places a shelf fitting on the store grid and keeps its model in step with stock.
 * UpdateItemPlacement turns the stock of widgets attached to this shelf into an empty, half or
 * full state. It then positions and rotates the root by direction and activates the one child
 * whose name encodes state and direction. RunInBackground restores the model's look when the shelf
 * leaves background mode, then re-runs placement. CalculateControlUIPosition turns the collider
 * bounds into a screen rectangle, caching it per direction.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shelf fitting whose model shows one of three fill levels facing one of four directions. Overlap
/// and store-bounds checks use only block points.
/// </summary>
public class ShelfDecorate : DecorateObject {

    /// <summary>
    /// Fill level set by UpdateItemPlacement; it decides which model child is shown.
    /// </summary>
    public DecorateState state;
    /// <summary>
    /// True once CalculateControlUIPosition has measured the full rectangle for controlUIDiretion;
    /// Dispose resets it.
    /// </summary>
    public bool isCalControl;
    public DecorateDirection controlUIDiretion;
    /// <summary>
    /// Indices into the eight bounds corners of the leftmost and topmost screen points, reused to
    /// move the cached rectangle without re-measuring it.
    /// </summary>
    public int controlUIMinXIndex;
    public int controlUIMinYIndex;
    /// <summary>
    /// Cached control rectangle as x, y, width, height. Init allocates it, so Init must run before
    /// the rectangle is computed.
    /// </summary>
    public float[] calControlUIPos;

    public ShelfDecorate()
    {

    }

    public override DecorateObject Init(string name, PlayerStore cacheStore)
    {
        base.Init(name, cacheStore);
        calControlUIPos = new float[4];
        return this;
    }

    protected override void CheckProperty()
    {
        base.CheckProperty();
        // Caches the box collider that RunInBackground, CalculateControlUIPosition and DrawBlock
        // read, so those methods need a model.
        if (cacheGameObject != null)
            cacheBBC = cacheGameObject.transform.GetComponent<BoxCollider>();
    }

    public override void InitOnBuild(DecorateDirection direction)
    {
        base.InitOnBuild(direction);
        
    }

    public override void RunInBackground(bool isBackground)
    {
        base.RunInBackground(isBackground);

        // Leaving background mode with a model rebuilds its look: the collider goes on, the main
        // colour becomes white with a black outline, and each child gets a cutout shader and is
        // hidden.
        if (isRunInBackground == false && cacheGameObject != null)
        {
            cacheBBC.enabled = true;
            SetColor(new float[] { 1, 1, 1, 0, 0, 0 });
           
            Transform root = cacheGameObject.transform;
            root.renderer.enabled = true;
            for (int i = 0; i < root.childCount; ++i)
            {
                var trans = root.GetChild(i);
                foreach (var mat in trans.renderer.materials)
                {
                    mat.shader = Shader.Find("Transparent/Cutout/Soft Edge Unlit");
                    mat.SetColor("_Color", Color.white);
                    mat.SetFloat("_Cutoff", 0.9f);
                }
                // Every child is hidden here; UpdateItemPlacement then shows the single one
                // matching state and direction, so that call must come last.
                trans.gameObject.SetActive(false);
                trans.renderer.enabled = true;
            }
            UpdateItemPlacement();
        }
    }

    public override void Dispose()
    {
        // Clearing the flag makes the next rectangle request re-measure all corners.
        isCalControl = false;
        base.Dispose();
    }

    /// <summary>
    /// colorArr needs six entries: 0-2 give the main colour and 3-5 the outline colour of the root
    /// materials. Child materials are always reset to white.
    /// </summary>
    public override void SetColor(params float[] colorArr)
    {
        if (cacheGameObject == null)
            return;
        var ov = new Color(0.5f, 0.5f, 0.5f, 1);
        base.SetColor(colorArr);

        Transform root = cacheGameObject.transform;
        for (int i = 0; i < root.renderer.materials.Length; ++i)
        {
            var t = root.renderer.materials[i];
            t.color = new Color(colorArr[0], colorArr[1], colorArr[2]);
            t.SetColor("_OutlineColor", new Color(colorArr[3], colorArr[4], colorArr[5]));
        }

        for (int i = 0; i < root.childCount; ++i)
        {
            var trans = root.GetChild(i);
            for (int j = 0; j < trans.renderer.materials.Length; ++j)
            {
                var t = trans.renderer.materials[j];
                t.color = Color.white;
            }
        }
    }

    public override void UpdateItemPlacement()
    {
        base.UpdateItemPlacement();
        state = DecorateState.Empty;

        int quantity = 0;
        int max = 0;
        // Sums over every widget attached to this shelf: quantity adds each data entry's number,
        // and max adds the product limit once per entry. Entries of 3 and 5 with a limit of 10
        // give 8 of 20, so Half.
        for (int i = 0; i < cacheStore.widgetsManager.widgets.Count; ++i)
        {
            var item = cacheStore.widgetsManager.widgets[i];
            if (item.decorateObject == this)
            {
                state = DecorateState.Empty;
                for (int j = 0; j < item.WidgetShelf.data.Count; j++)
                {
                    quantity += item.WidgetShelf.data[j].number;
                    max += item.decorateProduct.setting.limitOfProduct;
                }
            }
        }
        // No capacity and no stock both read as Empty; Full starts at quantity >= max.
        if (max == 0)
            state = DecorateState.Empty;
        else if (quantity == 0)
            state = DecorateState.Empty;
        else if (quantity >= max)
            state = DecorateState.Full;
        else
            state = DecorateState.Half;

        // State is updated even in background, but the model is left untouched.
        if (isRunInBackground) return;
        Transform root = cacheGameObject.transform;
        // The grid point gives the cell's world position, and the model offset is rotated by the
        // direction's yaw (0, 90, 180 or 270) before being added.
        var pos = cacheStore.insideAstar.LocalToWorld(new SettlersEngine.Point(x, y));
        switch (direction)
        {
            case DecorateDirection.Front:
                root.localPosition = pos + Quaternion.Euler(0, 0, 0) * mSetting.rootLocalPosition;
                break;
            case DecorateDirection.Right:
                root.localPosition = pos + Quaternion.Euler(0, 90, 0) * mSetting.rootLocalPosition;
                break;
            case DecorateDirection.Back:
                root.localPosition = pos + Quaternion.Euler(0, 180, 0) * mSetting.rootLocalPosition;
                break;
            case DecorateDirection.Left:
                root.localPosition = pos + Quaternion.Euler(0, 270, 0) * mSetting.rootLocalPosition;
                break;
        }
        // The setting rotation is applied first, then the direction yaw, since it stands on the
        // right of each product below.
        var quaternion = Quaternion.Euler(mSetting.eulerAngles);
        root.localScale = mSetting.scale;

        // The prefix for the fill level forms the child name BPlane_<prefix>_<n>, where n is 0 to
        // 3 for Front, Right, Back and Left.
        string prefix = "空";
        if (state == DecorateState.Half)
            prefix = "半滿";
        if (state == DecorateState.Full)
            prefix = "滿";

        if (cacheGameObject != null)
        {
            DecorateModelSetting dms = RuntimeGame.inst.decorateModelManager.Find(name);
            // A rotation-locked model always faces Front and shows its _0 child, whatever the
            // direction.
            if (!dms.isLockRotation)
            {
                if (direction == DecorateDirection.Front)
                {
                    root.rotation = Quaternion.Euler(0, 0, 0) * quaternion;
                    for (int i = 0; i < root.childCount; ++i)
                    {
                        var trans = root.GetChild(i);
                        trans.gameObject.SetActive(trans.name == "BPlane_" + prefix + "_0");
                    }
                }
                else if (direction == DecorateDirection.Right)
                {
                    root.rotation = Quaternion.Euler(0, 90, 0) * quaternion;
                    for (int i = 0; i < root.childCount; ++i)
                    {
                        var trans = root.GetChild(i);
                        trans.gameObject.SetActive(trans.name == "BPlane_" + prefix + "_1");
                    }
                }
                else if (direction == DecorateDirection.Back)
                {
                    root.rotation = Quaternion.Euler(0, 180, 0) * quaternion;
                    for (int i = 0; i < root.childCount; ++i)
                    {
                        var trans = root.GetChild(i);
                        trans.gameObject.SetActive(trans.name == "BPlane_" + prefix + "_2");
                    }
                }
                else if (direction == DecorateDirection.Left)
                {
                    root.rotation = Quaternion.Euler(0, 270, 0) * quaternion;
                    for (int i = 0; i < root.childCount; ++i)
                    {
                        var trans = root.GetChild(i);
                        trans.gameObject.SetActive(trans.name == "BPlane_" + prefix + "_3");
                    }
                }
            }
            else
            {
                root.rotation = Quaternion.Euler(0, 0, 0) * quaternion;
                for (int i = 0; i < root.childCount; ++i)
                {
                    var trans = root.GetChild(i);
                    trans.gameObject.SetActive(trans.name == "BPlane_" + prefix + "_0");
                }
            }

            //特殊處理
            if (name.StartsWith("冷凍冰箱"))
            {
                // Models whose name starts with this literal keep only the first shared material
                // on their first child.
                Renderer renderer = root.GetChild(0).renderer;
                Material[] mats = renderer.sharedMaterials;
                Material newMat = mats[0];
                renderer.sharedMaterials = new Material[] { newMat };
            }
        }
    }

    /// <summary>
    /// Rotates a grid offset in 90-degree steps for the direction and keeps the flag. Right maps
    /// (1, 0) to (0, -1), Back negates both values, Left maps (1, 0) to (0, 1), and Front returns a
    /// copy.
    /// </summary>
    public BlockPoint RotatePoint(BlockPoint p, DecorateDirection direction)
    {
        BlockPoint ret = new BlockPoint(p.x, p.y) {flag = p.flag};
        if (direction == DecorateDirection.Right)
        {
            //90
            ret.x = p.y;
            ret.y = -p.x;
        }
        if (direction == DecorateDirection.Back)
        {
            //180
            ret.x = -p.x;
            ret.y = -p.y;
        }
        if (direction == DecorateDirection.Left)
        {
            //270
            ret.x = -p.y;
            ret.y = p.x;
        }
        return ret;
    }

    private Rect CalculateControlUIPosition()
    {
        // A full measure runs on the first call or after the direction changes; otherwise only the
        // position is refreshed.
        if (!isCalControl || controlUIDiretion != direction)
        {
            Bounds bounds = cacheBBC.bounds;
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            Vector3[] corner =
            {
            new Vector3(min.x, min.y, min.z),    // Front top left corner
            new Vector3(min.x, min.y, max.z),    // Front top right corner
            new Vector3(min.x, max.y, min.z),    // Front bottom left corner
            new Vector3(min.x, max.y, max.z),    // Front bottom right corner
            new Vector3(max.x, min.y, min.z),    // Back top left corner
            new Vector3(max.x, min.y, max.z),    // Back top right corner
            new Vector3(max.x, max.y, min.z),    // Back bottom left corner
            new Vector3(max.x, max.y, max.z)     // Back bottom right corner
            };
            Camera cam = RuntimeGame.inst.mainCamera;
            for (var i = 0; i < corner.Length; i++)
            {
                Vector3 worldPosition = corner[i];
                // WorldToScreenPoint puts the origin at the bottom left; flipping y gives GUI
                // coordinates with the origin at the top left.
                corner[i] = cam.WorldToScreenPoint(worldPosition);
                corner[i].y = Screen.height - corner[i].y;
            }
            var result = new Rect();
            var screenX1 = float.MaxValue;
            var screenY1 = float.MaxValue;
            var screenX2 = float.MinValue;
            var screenY2 = float.MinValue;
            // The rectangle is the screen-space box around all eight corners; the corners with the
            // smallest x and y are remembered.
            for (var i = 0; i < corner.Length; i++)
            {
                Vector3 vector3 = corner[i];
                if (vector3.x < screenX1)
                {
                    screenX1 = vector3.x;
                    controlUIMinXIndex = i;
                }
                    
                if (vector3.x > screenX2)
                    screenX2 = vector3.x;
                if (vector3.y < screenY1)
                {
                    screenY1 = vector3.y;
                    controlUIMinYIndex = i;
                }
                if (vector3.y > screenY2)
                    screenY2 = vector3.y;
            }

            result.x = screenX1;
            result.y = screenY1;
            result.width = screenX2 - screenX1;
            result.height = screenY2 - screenY1;

            controlUIDiretion = direction;
            isCalControl = true;
            calControlUIPos[0] = result.x;
            calControlUIPos[1] = result.y;
            calControlUIPos[2] = result.width;
            calControlUIPos[3] = result.height;
            return result;
        }
        else
        {
            Bounds bounds = cacheBBC.bounds;
            Vector3 min = bounds.min;
            Vector3 max = bounds.max;
            Vector3[] corner =
            {
            new Vector3(min.x, min.y, min.z),    // Front top left corner
            new Vector3(min.x, min.y, max.z),    // Front top right corner
            new Vector3(min.x, max.y, min.z),    // Front bottom left corner
            new Vector3(min.x, max.y, max.z),    // Front bottom right corner
            new Vector3(max.x, min.y, min.z),    // Back top left corner
            new Vector3(max.x, min.y, max.z),    // Back top right corner
            new Vector3(max.x, max.y, min.z),    // Back bottom left corner
            new Vector3(max.x, max.y, max.z)     // Back bottom right corner
            };
            Camera cam = RuntimeGame.inst.mainCamera;
            // Only the two remembered corners are reprojected, so the rectangle follows camera
            // panning while width and height stay as last measured.
            Vector3 v = corner[controlUIMinXIndex];
            v = cam.WorldToScreenPoint(v);
            v.y = Screen.height - v.y;
            calControlUIPos[0] = v.x;

            v = corner[controlUIMinYIndex];
            v = cam.WorldToScreenPoint(v);
            v.y = Screen.height - v.y;
            calControlUIPos[1] = v.y;

            return new Rect(calControlUIPos[0], calControlUIPos[1], calControlUIPos[2], calControlUIPos[3]);
        }
    }

    /// <summary>
    /// Shelves overlap only when a block point of one equals a block point of the other.
    /// Other point types and non-shelf objects never count.
    /// </summary>
    public override bool IsOverlap(DecorateObject other)
    {
        ShelfDecorate b = other as ShelfDecorate;
        if (b != null)
        {
            //找出相依點
            List<DecorateModelPoint> pointsA = mSetting.GetGlobalPoint(this);
            // Each list comes from that object's own model setting, so shelves of different models
            // are each laid out by their own points.
            List<DecorateModelPoint> pointsB = b.mSetting.GetGlobalPoint(b);

            for (int j = 0; j < pointsA.Count; ++j)
            {
                var a = pointsA[j];
                if (a.type == DecorateModelPointType.Block)
                {
                    for (int i = 0; i < pointsB.Count; ++i)
                    {
                        var p = pointsB[i];
                        if (p.type == DecorateModelPointType.Block)
                        {
                            // A single shared block cell counts as overlap; every pair across both
                            // lists is compared.
                            if (a.point == p.point)
                                return true;
                        }
                    }
                }
            }

        }
        return false;
    }

    public override bool IsOutsideStore(PlayerStore store)
    {
        // The store level selects the usable grid. Level 0 rejects block points with x ≤ 3 or y
        // > 7, and level 1 rejects x ≤ 1 or y > 9. Any other level never reports outside.
        var level = store.data.level;
        // At level 0, a block at (4, 7) is inside, while one at (3, 5) or (4, 8) is outside.
        var gp = globalPoint;
        for (int j = 0; j < gp.Count; ++j)
        {
            var a = gp[j];
            if (a.type == DecorateModelPointType.Block)
            {
                if (level == 0)
                {
                    if (a.point.x <= 3 || a.point.y > 7)
                        return true;
                }
                else if (level == 1)
                {
                    if (a.point.x <= 1 || a.point.y > 9)
                        return true;
                }
            }
        }
        return false;
    }

    void DrawBlock(BlockPoint point)
    {
        // Draws one grid cell as a gizmo box, one cell wide and as tall as the collider's top,
        // lifted by the collider's centre height plus 0.02.
        var pos = cacheStore.insideAstar.LocalToWorld(new SettlersEngine.Point(point.x, point.y));
        Color c = Color.white;
        pos.y += cacheBBC.bounds.center.y + 0.02f;
        if (point.ContainFlag((int)NodePointFlag.Normal))
        {
            c = new Color(1, 0, 1);
        }
        // BuyStandPoint is tested second, so a point with both flags draws cyan.
        if (point.ContainFlag((int)NodePointFlag.BuyStandPoint))
        {
            c = new Color(0, 1, 1);
        }
        // A half-transparent fill is drawn first, then an opaque wire outline of the same box.
        c.a = 0.5f;
        Gizmos.color = c;
        Gizmos.DrawCube(pos, new Vector3(cacheStore.insideAstar.size, cacheBBC.bounds.max.y, cacheStore.insideAstar.size));
        c.a = 1;
        Gizmos.color = c;
        Gizmos.DrawWireCube(pos, new Vector3(cacheStore.insideAstar.size, cacheBBC.bounds.max.y, cacheStore.insideAstar.size));
    }

    public override WidgetFeature Save()
    {
        var ret = new WidgetFeature();
        // Only the shelf type is recorded.
        ret.type = DecorateType.Shelf;
        return ret;
    }

    public override void Load(WidgetFeature _save)
    {
       
    }

    /// <summary>
    /// Single bits 2 and 4, so one point can carry both flags.
    /// </summary>
    [System.Flags]
    public enum NodePointFlag
    {
        Normal = 1 << 1,
        BuyStandPoint = 1 << 2,    //取貨點
    }
}
