/*
 * Holds a rectangle's position, size and pivot as floats, and ToString prints all six fields for
 * logging.
 */
using UnityEngine;

public struct UIPixelRectangle
{
    public float pivotX;
    public float pivotY;
    public float x;
    public float y;
    public float width;
    public float height;

    public override string ToString()
    {
        return string.Format("[UIPixelRectangle] x:{0} y:{1} width:{2} height:{3} pivotX:{4} pivotY:{5}",
            x, y, width, height, pivotX, pivotY);
    }
}
