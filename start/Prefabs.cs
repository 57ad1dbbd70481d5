// The prefabs the game loads by path from Resources, as the project's prefab assets held them:
// Store/<name> (a district's store: PlayerStore, its inside and street A* maps with their node
// points, the door), StoreMesh/<name> (the store's floor, walls, level walls and doors, which
// PlayerStore.InitMeshRoot instantiates and FindObjectReference looks up) and WidgetMesh/<model>
// (a shelf or decoration model of the 装饰品 sheet, with the BPlane_<fill>_<direction> children
// ShelfDecorate switches). The art is blank: meshes are boxes, textures are 4x4.
//
// The store's world: the inside map is a 12x12 grid of unit cells from the origin (x right, grid y
// along world z). The door is cells x 8-9 of rows 0-1 (DecorateModelPoint.IsOnDoor); the street
// lies in front of it, at negative z. The floor's pivot is its corner at max x, min z, so the
// scale PlayerStore.UpdateStoreLevel gives it (2/3, 5/6, 1) leaves the 8x8, 10x10 and 12x12 floor
// that the level's walls in UpdateAstarMap leave free.
using System.Collections.Generic;
using UnityEngine;

public static class Prefabs
{
    // The stores RuntimeGame.InitGame loads, in its order.
    public static readonly string[] StoreNames = { "住宅區", "學校", "醫院", "夜市", "商業區", "海洋公園", "臺北火車站", "101大樓" };

    public const int InsideWidth = 12;
    public const int InsideHeight = 12;
    public const int OutsideWidth = 20;
    public const int OutsideHeight = 4;
    // World position of the street map's cell (0,0) corner: cell (12,3) is in front of the door.
    public static readonly Vector3 OutsidePosition = new Vector3(-4f, 0f, -4f);
    // The layer the store's volume is on, so rays for shelves pass through it.
    const int IgnoreRaycastLayer = 2;
    // A user layer of the project (Unity user layers start at 8; GameLayerMask holds 8-10).
    const int ObjectViewLayer = 11;

    // One placeable model of the 装饰品 sheet: its name (DecorateStorage.DecorateProduct.modelName),
    // its footprint and the points DecorateModelManager keeps for it.
    public class WidgetModel
    {
        public string name;
        public bool isWall;
        public int width;
        public int depth;
        public List<DecorateModelPoint> points = new List<DecorateModelPoint>();
    }

    static List<WidgetModel> s_models;

    public static void Register()
    {
        // The project's layer names, which LayerMask.NameToLayer reads.
        UnityHost.SetLayerName((int)GameLayerMask.NGUI, "NGUI");
        UnityHost.SetLayerName((int)GameLayerMask.Robot, "Robot");
        UnityHost.SetLayerName((int)GameLayerMask.RobotIsOpenDoor, "RobotIsOpenDoor");
        UnityHost.SetLayerName(ObjectViewLayer, "ObjectView");

        foreach (string name in StoreNames)
        {
            string storeName = name;
            UnityHost.RegisterPrefab("Store/" + storeName, () => BuildStore(storeName));
            UnityHost.RegisterPrefab("StoreMesh/" + storeName, () => BuildStoreMesh(storeName));
        }
        foreach (WidgetModel model in WidgetModels())
        {
            WidgetModel m = model;
            UnityHost.RegisterPrefab("WidgetMesh/" + m.name, () => BuildWidgetMesh(m));
        }
    }

    // The models of the placeable rows of the 装饰品 sheet (shelves and decorations), read as
    // GameData reads the sheet.
    public static List<WidgetModel> WidgetModels()
    {
        if (s_models != null)
        {
            return s_models;
        }
        GameData data = new GameData();
        data.LoadDecorateSetting();
        List<WidgetModel> models = new List<WidgetModel>();
        foreach (DecorateSettingData setting in data.SETTING_Decorate)
        {
            string name = ModelName(setting);
            if (name == null || models.Exists(o => o.name == name))
            {
                continue;
            }
            models.Add(NewModel(name, setting));
        }
        s_models = models;
        return models;
    }

    // DecorateStorage.DecorateProduct.modelName for the classes that are placed on the floor or
    // the walls; null for store expansions and floor or wall finishes, which are bought outright.
    static string ModelName(DecorateSettingData setting)
    {
        if (setting.decorateClass == "貨架")
        {
            if (setting.modelType.StartsWith("圣诞"))
            {
                return "圣诞_" + setting.decorateName + "_" + (setting.decorateLevel + 1);
            }
            if (setting.modelType.StartsWith("新年"))
            {
                return "新年_" + setting.decorateName + "_" + (setting.decorateLevel + 1);
            }
            return setting.modelName + "_" + (setting.decorateLevel + 1);
        }
        if (setting.decorateClass == "装饰")
        {
            return setting.decorateType == "墙壁" ? setting.decorateName : "装饰_地板_" + setting.decorateName;
        }
        return null;
    }

    // Footprint in the model's own cells, facing Front: Block cells where it stands (站地格數: 4
    // cells make 2x2, fewer a row), Stand cells in front where customers take goods and clerks
    // restock, and behind too for the shelves open on both sides. The cash register's cashier
    // stands on its origin cell (CheckOutQueue sends the clerk to the widget's x, y), the register
    // in front of it, and the customers' queue starts on the Stand cell beyond.
    static WidgetModel NewModel(string name, DecorateSettingData setting)
    {
        WidgetModel model = new WidgetModel();
        model.name = name;
        if (setting.decorateClass == "装饰" && setting.decorateType == "墙壁")
        {
            model.isWall = true;
            model.width = 1;
            model.depth = 1;
            return model;
        }
        if (setting.decorateName == "收銀機")
        {
            model.width = 2;
            model.depth = 1;
            AddPoint(model, DecorateModelPointType.Block, 0, 1);
            AddPoint(model, DecorateModelPointType.Block, 1, 1);
            AddPoint(model, DecorateModelPointType.Stand, 0, 2);
            return model;
        }
        int cells = Mathf.Max(1, setting.decorateVolume);
        model.width = cells == 4 ? 2 : cells;
        model.depth = cells == 4 ? 2 : 1;
        for (int y = 0; y < model.depth; y++)
        {
            for (int x = 0; x < model.width; x++)
            {
                AddPoint(model, DecorateModelPointType.Block, x, y);
            }
        }
        if (setting.decorateClass == "貨架")
        {
            bool isTwoSided = setting.decorateName == "雙邊貨架" || setting.decorateName == "四邊貨架";
            for (int x = 0; x < model.width; x++)
            {
                AddPoint(model, DecorateModelPointType.Stand, x, -1);
                if (isTwoSided)
                {
                    AddPoint(model, DecorateModelPointType.Stand, x, model.depth);
                }
            }
        }
        return model;
    }

    static void AddPoint(WidgetModel model, DecorateModelPointType type, int x, int y)
    {
        DecorateModelPoint point = new DecorateModelPoint();
        point.type = type;
        point.point = new SettlersEngine.Point(x, y);
        model.points.Add(point);
    }

    // Store/<name>: the PlayerStore of the district (its customer settings are the group of the
    // same name), the inside and street maps, and the door customers pass.
    static GameObject BuildStore(string name)
    {
        GameObject go = new GameObject(name);
        PlayerStore store = go.AddComponent<PlayerStore>();
        store.characterSettingName = name;

        AStarManager inside = SceneKit.Make<AStarManager>(go.transform, "InsideAstar");
        inside.width = InsideWidth;
        inside.height = InsideHeight;
        inside.size = 1f;
        inside.nodes = new bool[InsideWidth * InsideHeight];
        for (int y = 0; y < InsideHeight; y++)
        {
            for (int x = 0; x < InsideWidth; x++)
            {
                // The level-0 store, as PlayerStore.UpdateAstarMap walls it.
                inside.nodes[y * InsideWidth + x] = x <= 3 || y > 7;
            }
        }
        AddNode(inside, PlayerStore.ASTRTMAP_NODE_STOREDOOR + "_0", 8, 0);
        AddNode(inside, PlayerStore.ASTRTMAP_NODE_STOREDOOR + "_1", 9, 0);
        AddNode(inside, PlayerStore.ASTRTMAP_NODE_REST, 11, 7);
        store.insideAstar = inside;

        AStarManager outside = SceneKit.Make<AStarManager>(go.transform, "OutsideAstar");
        outside.transform.localPosition = OutsidePosition;
        outside.width = OutsideWidth;
        outside.height = OutsideHeight;
        outside.size = 1f;
        outside.nodes = new bool[OutsideWidth * OutsideHeight];
        AddNode(outside, PlayerStore.ASTRTMAP_NODE_ENTERMAP + "_0", 0, 1);
        AddNode(outside, PlayerStore.ASTRTMAP_NODE_ENTERMAP + "_1", OutsideWidth - 1, 1);
        AddNode(outside, PlayerStore.ASTRTMAP_NODE_STOREDOOR, 12, 3);
        AddNode(outside, PlayerStore.ASTRTMAP_NODE_LEAVEMAP + "_0", OutsideWidth - 1, 2);
        AddNode(outside, PlayerStore.ASTRTMAP_NODE_LEAVEMAP + "_1", 0, 2);
        AddNode(outside, PlayerStore.ASTRTMAP_NODE_REST, 16, 0);
        store.outsideAstar = outside;

        // The doorway, facing into the store.
        PlayerStoreDoor door = SceneKit.Make<PlayerStoreDoor>(go.transform, "Door");
        door.transform.localPosition = new Vector3(9f, 0.5f, 0f);
        BoxCollider doorBox = door.gameObject.AddComponent<BoxCollider>();
        doorBox.size = new Vector3(2f, 1f, 1f);
        door.bounds = new Bounds(Vector3.zero, doorBox.size);
        return go;
    }

    static void AddNode(AStarManager map, string name, int x, int y)
    {
        AStarManager.NodePoint node = new AStarManager.NodePoint();
        node.name = name;
        node.x = x;
        node.y = y;
        map.nodePoints.Add(node);
    }

    // StoreMesh/<name>: the children PlayerStore.FindObjectReference finds under the mesh root:
    // Floor, Location (the store's volume), Wall, Wall_0..Wall_3 (shown by level), Door_0 and
    // Door_1 (the sliding doors, closed on the door's middle), and the sign on the ObjectView layer.
    static GameObject BuildStoreMesh(string name)
    {
        GameObject root = new GameObject(name);
        Transform t = root.transform;

        GameObject floor = Piece(t, "Floor", new Vector3(InsideWidth, 0f, 0f));
        floor.AddComponent<MeshFilter>().sharedMesh = BoxMesh(new Vector3(-InsideWidth, 0f, 0f), new Vector3(0f, 0f, InsideHeight));

        GameObject location = SceneKit.Make(t, "Location");
        location.layer = IgnoreRaycastLayer;
        location.transform.localPosition = new Vector3(InsideWidth * 0.5f, 0f, InsideHeight * 0.5f);
        BoxCollider volume = location.AddComponent<BoxCollider>();
        volume.center = new Vector3(0f, 1.5f, 0f);
        volume.size = new Vector3(InsideWidth, 3f, InsideHeight);

        // The walls along the front (min z, with the door) and the left side (max x) of the
        // level-0 store, and the pieces that lengthen them at levels 1 and 2.
        GameObject wall = Piece(t, "Wall", new Vector3(InsideWidth, 0f, 0f));
        wall.AddComponent<MeshFilter>().sharedMesh = BoxMesh(new Vector3(-8f, 0f, 0f), new Vector3(0f, 3f, 8f));
        Piece(t, "Wall_0", new Vector3(3f, 1.5f, 0f));
        Piece(t, "Wall_1", new Vector3(InsideWidth, 1.5f, 9f));
        Piece(t, "Wall_2", new Vector3(1f, 1.5f, 0f));
        Piece(t, "Wall_3", new Vector3(InsideWidth, 1.5f, 11f));
        Piece(t, "Door_0", new Vector3(9f, 1f, 0f));
        Piece(t, "Door_1", new Vector3(9f, 1f, 0f));

        GameObject sign = Piece(t, "ObjectView_招牌", new Vector3(9f, 3.5f, 0f));
        sign.layer = ObjectViewLayer;
        return root;
    }

    // WidgetMesh/<model>: the model with its collider (clicked on the floor) and, for what stands
    // on the floor, one child per fill state (空, 半滿, 滿) and direction (0-3 for Front, Right,
    // Back, Left), of which ShelfDecorate shows one.
    static GameObject BuildWidgetMesh(WidgetModel model)
    {
        GameObject root = new GameObject(model.name);
        AddRenderer(root);
        BoxCollider box = root.AddComponent<BoxCollider>();
        if (model.isWall)
        {
            box.size = new Vector3(1f, 0.1f, 1f);
            return root;
        }
        box.center = new Vector3(0f, 0.5f, 0f);
        box.size = new Vector3(model.width, 1f, model.depth);
        foreach (string fill in new string[] { "空", "半滿", "滿" })
        {
            for (int direction = 0; direction < 4; direction++)
            {
                Piece(root.transform, "BPlane_" + fill + "_" + direction, Vector3.zero);
            }
        }
        return root;
    }

    // A child with a renderer, at a local position.
    static GameObject Piece(Transform parent, string name, Vector3 position)
    {
        GameObject go = SceneKit.Make(parent, name);
        go.transform.localPosition = position;
        AddRenderer(go);
        return go;
    }

    // A renderer with its own material and blank texture.
    static void AddRenderer(GameObject go)
    {
        Material material = new Material(Shader.Find("Diffuse"));
        material.name = go.name;
        Texture2D texture = new Texture2D(4, 4);
        texture.name = go.name;
        material.mainTexture = texture;
        go.AddComponent<MeshRenderer>().sharedMaterial = material;
    }

    // A mesh whose vertices are the corners of the box from min to max.
    static Mesh BoxMesh(Vector3 min, Vector3 max)
    {
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[] { min, max, new Vector3(min.x, min.y, max.z), new Vector3(max.x, max.y, min.z) };
        return mesh;
    }
}
