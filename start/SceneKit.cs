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
}
