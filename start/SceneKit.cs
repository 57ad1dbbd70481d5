// What the scene builders share: making objects under a parent, components with inspector values,
// and buttons whose UIButtonMessage calls a handler, as the scenes wire them in the editor.
using System;
using UnityEngine;

public static class SceneKit
{
    // A GameObject under parent (or at the root when parent is null), at a local position.
    public static GameObject Make(Transform parent, string name)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        return go;
    }

    public static T Make<T>(Transform parent, string name) where T : Component
    {
        return Make(parent, name).AddComponent<T>();
    }

    // An NGUI button: a sprite with a box collider whose click calls target.functionName(go).
    public static UISprite Button(Transform parent, string name, MonoBehaviour target, string functionName)
    {
        UISprite sprite = Make<UISprite>(parent, name);
        sprite.spriteName = name;
        sprite.gameObject.AddComponent<BoxCollider>();
        UIButtonMessage message = sprite.gameObject.AddComponent<UIButtonMessage>();
        message.target = target.gameObject;
        message.functionName = functionName;
        return sprite;
    }

    public static UITTFLabel Label(Transform parent, string name, string text)
    {
        UITTFLabel label = Make<UITTFLabel>(parent, name);
        label.text = text;
        return label;
    }

    // A panel's object under parent with its script, z pixels in front.
    public static T Panel<T>(Transform parent, string name, float z) where T : Component
    {
        GameObject go = Make(parent, name);
        go.AddComponent<UIPanel>();
        go.transform.localPosition = new Vector3(0f, 0f, z);
        return go.AddComponent<T>();
    }

    // A widget is as big as its scale, in pixels.
    public static void Place(Component widget, float x, float y, float width, float height)
    {
        widget.transform.localPosition = new Vector3(x, y, 0f);
        widget.transform.localScale = new Vector3(width, height, 1f);
    }

    public static UISprite Sprite(Transform parent, string name, float x, float y, float width, float height)
    {
        UISprite sprite = Make<UISprite>(parent, name);
        sprite.spriteName = name;
        Place(sprite, x, y, width, height);
        return sprite;
    }

    public static UISprite Button(Transform parent, string name, MonoBehaviour target, string functionName, float x, float y, float width, float height)
    {
        UISprite sprite = Button(parent, name, target, functionName);
        Place(sprite, x, y, width, height);
        return sprite;
    }

    public static UITexture Texture(Transform parent, string name, float x, float y, float width, float height)
    {
        UITexture texture = Make<UITexture>(parent, name);
        texture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        Place(texture, x, y, width, height);
        return texture;
    }

    public static UITTFLabel Label(Transform parent, string name, string text, float x, float y)
    {
        UITTFLabel label = Label(parent, name, text);
        label.transform.localPosition = new Vector3(x, y, 0f);
        return label;
    }

    // The scale UIRoot keeps on its object: one pixel of the screen's height per unit of its children.
    public static Vector3 UIRootScale()
    {
        float size = 2f / Mathf.Max(2, Screen.height);
        return new Vector3(size, size, size);
    }

    // The interface lives on the NGUI layer, which the UI cameras see.
    public static void SetUILayer(GameObject go)
    {
        foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = (int)GameLayerMask.NGUI;
        }
    }
}
