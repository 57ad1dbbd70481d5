/*
 * Keeps a list of named panel layers, each with a child GameObject that holds a UIPanel, and
 * orders those panels in depth by moving them along local z. AddPanel and RemovePanel change the
 * list and the child objects, then call SortPanel. SortPanel sorts by depth and copies each depth
 * into its panel's z. Other code reaches the manager through the static IN property.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPanelLayerKey
{
    public const string Bomb = "Bomb";
    public const string HitEffect = "HitEffect";
    public const string Selector = "Selector";
    public const string Magic = "Magic";
    public const string DebugLabel = "DebugLabel";
    public const string Other = "Other";
    public const string Balloon = "Balloon";
    public const string Tower = "Tower";
    public const string BG = "BG";
}

public class UIPanelManager : MonoBehaviour
{
    [System.SerializableAttribute]
    public class PanelLayer
    {
        public string name;
        public int depth;//zValue
        public UIPanel panel;
    }

    /// <summary>
    /// Assigned in the constructor, so IN returns the most recently constructed manager, or null
    /// before any exists.
    /// </summary>
    static UIPanelManager mIN;
    static public UIPanelManager IN { get { return mIN; } }

    public List<PanelLayer> layer = new List<PanelLayer>();

    public UIPanelManager()
    {
        mIN = this;
    }

    public void AddPanel(string name)
    {
        // Names act as keys: adding a name that is already present does nothing.
        PanelLayer p = FindPanelLayer(name);

        if (p == null)
        {
            PanelLayer nl = new PanelLayer();
            nl.name = name;

            GameObject go = new GameObject(name);
            // The child uses the manager's layer so that it is drawn by the same cameras.
            go.layer = this.gameObject.layer;
            go.transform.parent = this.transform;
            nl.panel = go.AddComponent<UIPanel>();
            nl.panel.transform.parent = go.transform;
            nl.panel.transform.localPosition = Vector3.zero;

            nl.panel.transform.localEulerAngles = Vector3.zero;
            nl.panel.transform.localScale = Vector3.one;
            // A new layer keeps depth 0 until it is changed, so it sorts among the other depth-0
            // layers.
            layer.Add(nl);

            SortPanel();
        }
    }

    public void RemovePanel(string name)
    {
        PanelLayer p = FindPanelLayer(name);

        if (p != null)
        {
            layer.Remove(p);

            // The child is found by its name, so if it has been renamed the list entry is removed
            // but the GameObject stays.
            Transform t = transform.FindChild(name);
            if (t)
            {
                GameObject go = t.gameObject;

                // Destroy is deferred and works only in play mode, so edit mode needs
                // DestroyImmediate.
                if (Application.isPlaying)
                {
                    Destroy(go);
                }
                else
                {
                    DestroyImmediate(go);
                }
            }

            SortPanel();
        }
    }

    public PanelLayer FindPanelLayer(string name)
    {
        return layer.Find(delegate(PanelLayer o)
        {
            if (o.name == name)
            {
                return true;
            }
            return false;
        }
        );
    }

    public UIPanel FindPanel(string name)
    {
        PanelLayer p = FindPanelLayer(name);
        if (p != null)
        {
            if (p.panel)
            {
                return p.panel;
            }
        }
        return null;
    }

    public void SortPanel()
    {
        // Sorts by ascending depth: depths 5, -2, 0 become -2, 0, 5. List.Sort is not stable, so
        // layers with equal depth may change order.
        layer.Sort(delegate(PanelLayer x, PanelLayer y)
        {
            if (x.depth > y.depth)
                return 1;
            else if (x.depth < y.depth)
                return -1;
            return 0;
        });

        for (int i = 0; i < layer.Count; i++)
        {
            // A destroyed panel keeps its list entry but gets no position.
            if (layer[i].panel == null)
                continue;
            Transform t = layer[i].panel.transform;
            t.localPosition = new Vector3(0, 0, layer[i].depth);
        }
    }

    public void Clear()
    {
        // Clear removes every child transform, including any that were never added as layers.
        layer.Clear();

        // The children are copied into a list first so that destroying them does not change the
        // collection while it is being enumerated.
        List<Transform> ls = new List<Transform>();

        foreach (Transform t in transform)
        {
            ls.Add(t);
        }

        for (int i = 0; i < ls.Count; i++)
        {
            Transform t = ls[i];

            if (Application.isPlaying)
            {
                GameObject.Destroy(t.gameObject);
            }
            else
            {
                GameObject.DestroyImmediate(t.gameObject);
            }
        }
    }

    public void RecalculatePositionZ()
    {
    }
}
