// Stand-in for NGUI 2.x's UIAtlas: a list of named sprites (rectangles in pixels) on one material.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
    [Serializable]
    public class Sprite
    {
        public string name;
        public Rect outer;
        public Rect inner;
    }

    public Material spriteMaterial;
    public List<Sprite> spriteList = new List<Sprite>();

    // The sprite of that name, or null.
    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        foreach (Sprite s in spriteList)
        {
            if (s.name == name)
            {
                return s;
            }
        }
        return null;
    }
}
