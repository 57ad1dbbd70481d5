/*
 * Provides one scene-wide component, found or created on first access, that holds a tree of named
 * GameObject references starting at root.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RefObject : MonoBehaviour
{
    private static RefObject mIn;
    public static RefObject IN
    {
        get
        {
            // Unity's null check also treats a destroyed component as null, so once the cached
            // instance is destroyed, the next access searches the scene again.
            if (mIn == null)
                mIn = FindObjectOfType(typeof(RefObject)) as RefObject;
            if (mIn == null)
            {
                // Only if no RefObject exists in the scene is a new GameObject created to carry
                // one.
                GameObject obj = new GameObject("_Object_Reference");
                mIn = obj.AddComponent<RefObject>();
            }
            return mIn;
        }
    }

    [Serializable]
    public class RefObjectUnit
    {
        public string name;

        public string comment;

        public GameObject refTarget;

        public bool isEnd;

        public RefObjectUnit parent;

        public List<RefObjectUnit> children;

    }


    public RefObjectUnit root;

    /// <summary>
    /// Gives each new instance a root node named Root with an empty children list.
    /// </summary>
    public RefObject()
    {
        root = new RefObjectUnit();
        root.name = "Root";
        root.children = new List<RefObjectUnit>();
    }

}
