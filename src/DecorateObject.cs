/*
 * Base type for a decoration placed on a store grid. It keeps the saved grid anchor, facing and
 * two RGB colors, and owns a scene object built from a prefab under Resources. Init must run
 * first, because it allocates the color arrays that SetColor writes into. RunInBackground controls
 * the scene object's lifetime: it destroys the object in background mode and otherwise rebuilds,
 * recolors and shows it, while SetActive does nothing in background mode. The footprint comes from
 * the DecorateModelManager setting with the matching name, and most other virtual members are
 * empty defaults.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class DecorateObject {

    /// <summary>
    /// Runtime references kept out of XML; Init and CreateRootObject set them again.
    /// </summary>
    [NonSerialized]
    [XmlIgnore]
    public PlayerStore cacheStore;
    [XmlIgnore]
    public BoxCollider cacheBBC;
    [XmlIgnore]
    public GameObject cacheGameObject;


    public string name;
    public bool isRunInBackground;
    public DecorateType type;
    public DecorateDirection direction;
    public int x;
    public int y;
    public float[] mainColor;
    public float[] lineColor;


    /// <summary>
    /// Returns this so a new instance can be created and initialized in one expression; both color
    /// arrays start as three zeros.
    /// </summary>
    public virtual DecorateObject Init(string name, PlayerStore cacheStore) {
        this.name = name;
        this.cacheStore = cacheStore;

        mainColor = new float[3];
        lineColor = new float[3];
        return this;
    }
    /// <summary>
    /// Looked up by name on every access, so it reflects the runtime manager's current list and is
    /// null when no entry matches.
    /// </summary>
    protected DecorateModelSetting mSetting {
        get { return RuntimeGame.inst.decorateModelManager.Find(name); }
    }
    public List<DecorateModelPoint> globalPoint {
        get {
            DecorateModelSetting setting = mSetting;
            if (setting == null) {
                Debug.LogError("找不到货架模型设定");
            }
            return setting.GetGlobalPoint(this);
        }
    }
    /// <summary>
    /// Any existing instance is destroyed first, so repeated calls leave a single object. The
    /// prefab path is WidgetMesh/ followed by the decoration name, and renaming removes the suffix
    /// Unity adds when it instantiates.
    /// </summary>
    public virtual void CreateRootObject() {
        if (cacheGameObject) {
            UnityEngine.Object.Destroy(cacheGameObject);
        }
        GameObject prefab = Resources.Load("WidgetMesh/" + name) as GameObject;
        if (prefab == null) {
            Debug.LogError("找不到装饰品Prefab " + name);
        }
        cacheGameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
        cacheGameObject.name = name;

        cacheGameObject.renderer.enabled = true;
        // Null when the prefab root has no BoxCollider; CalculateGUIPosition then returns a fixed
        // rectangle instead.
        cacheBBC = cacheGameObject.GetComponent<BoxCollider>();
    }
    public virtual void DestoryRootObject() {
        if (cacheGameObject) {
            UnityEngine.Object.Destroy(cacheGameObject);
        }
    }
    public virtual void SetActive(bool isActive) {
        // In background mode no scene object exists, so the request is ignored.
        if (isRunInBackground == false) {
            if (isActive) {
                cacheGameObject.SetActive(true);
            } else {
                cacheGameObject.SetActive(false);
            }
        }
    }
    public virtual void Dispose() {
        cacheBBC = null;
        DestoryRootObject();
    }
    protected virtual void CheckProperty() { }

    public virtual void InitOnBuild(DecorateDirection direction) {
        this.direction = direction;
    }
    public virtual void Update() { }
    public virtual void UpdateItemPlacement() { }
    public virtual bool IsOverlap(DecorateObject other) {
        return false;
    }
    /// <summary>
    /// The grid limits depend on store level: at level 0, x up to 3 or y above 7 is outside; at
    /// level 1, x up to 1 or y above 9 is outside; other levels never report outside. Example: at
    /// level 0, (4,7) is inside and (3,5) is outside.
    /// </summary>
    public virtual bool IsOutsideStore(PlayerStore store) {
        int mapType = store.data.level;
        if (mapType == 0) {
            if (x <= 3 || y > 7) {
                return true;
            }
        } else if (mapType == 1) {
            if (x <= 1 || y > 9) {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Needs at least six values, main RGB then line RGB, which are copied into the arrays Init
    /// allocated.
    /// </summary>
    public virtual void SetColor(params float[] colorArr) {
        mainColor[0] = colorArr[0];
        mainColor[1] = colorArr[1];
        mainColor[2] = colorArr[2];
        lineColor[0] = colorArr[3];
        lineColor[1] = colorArr[4];
        lineColor[2] = colorArr[5];
    }
    /// <summary>
    /// Screen rectangle that encloses the collider's world bounds, used for GUI placement; without
    /// a collider it returns a 100 by 100 rectangle at the origin.
    /// </summary>
    public virtual Rect CalculateGUIPosition() {
        if (cacheBBC == null) {
            return new Rect(0, 0, 100, 100);
        }
        Bounds bbc = cacheBBC.bounds;
        Camera cam = RuntimeGame.inst.mainCamera;
        Vector3 a_min = bbc.min;
        Vector3 a_max = bbc.max;

        List<Vector3> gui_list = new List<Vector3>();
        gui_list.Add(new Vector3(a_min.x, a_min.y, a_min.z));
        gui_list.Add(new Vector3(a_min.x, a_max.y, a_min.z));
        gui_list.Add(new Vector3(a_min.x, a_min.y, a_max.z));
        gui_list.Add(new Vector3(a_min.x, a_max.y, a_max.z));

        gui_list.Add(new Vector3(a_max.x, a_min.y, a_min.z));
        gui_list.Add(new Vector3(a_max.x, a_max.y, a_min.z));
        gui_list.Add(new Vector3(a_max.x, a_min.y, a_max.z));
        gui_list.Add(new Vector3(a_max.x, a_max.y, a_max.z));

        for (int i = 0; i < gui_list.Count; ++i) {
            Vector3 point = gui_list[i];
            point = cam.WorldToScreenPoint(point);
            // WorldToScreenPoint measures y from the bottom, while GUI rectangles measure it from
            // the top; on a 600-pixel screen, y of 100 becomes 500.
            point.y = Screen.height - point.y;
            gui_list[i] = point;
        }

        float minX = float.MaxValue;
        float maxX = float.MinValue;
        float minY = float.MaxValue;
        float maxY = float.MinValue;
        for (int i = 0; i < gui_list.Count; ++i) {
            Vector3 o = gui_list[i];
            if (o.x < minX) minX = o.x;
            if (o.x > maxX) maxX = o.x;

            if (o.y < minY) minY = o.y;
            if (o.y > maxY) maxY = o.y;
        }
        return new Rect {
            x = minX,
            y = minY,
            width = (maxX - minX),
            height = (maxY - minY)
        };
    }
    public virtual void RunInBackground(bool isBackground) {
        isRunInBackground = isBackground;
        if (isRunInBackground == true) {
            if (cacheGameObject != null) {
                DestoryRootObject();
            }
        } else {
            // Rebuilds only when no object exists, then reapplies the stored colors to the new
            // instance. SetActive runs after the background flag is cleared, so it takes effect.
            if (cacheGameObject == null) {
                CreateRootObject();
                CheckProperty();
                SetColor(mainColor[0], mainColor[1], mainColor[2]
                    , lineColor[0], lineColor[1], lineColor[2]);
                SetActive(true);
            }
        }
    }
    /// <summary>
    /// The base version saves only an empty feature, and Load restores nothing.
    /// </summary>
    public virtual WidgetFeature Save() {
        WidgetFeature feature = new WidgetFeature();
        return feature;
    }
    public virtual void Load(WidgetFeature _save) {

    }
    /// <summary>
    /// Matches by object reference across the store's widgets and returns null when no widget owns
    /// the given object; every widget must have a decorateObject.
    /// </summary>
    public static StoreWidgetManager.Widget FindWidget(PlayerStore store, GameObject gameObject) {
        for (int i = 0; i < store.widgetsManager.widgets.Count; ++i) {
            StoreWidgetManager.Widget w = store.widgetsManager.widgets[i];
            if (w.decorateObject.cacheGameObject == gameObject) {
                return w;
            }
        }
        return null;
    }
}
