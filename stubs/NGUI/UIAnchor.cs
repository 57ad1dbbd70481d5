// Stand-in for NGUI 2.x's UIAnchor: keeps its object at a side of the screen, shifted by
// relativeOffset (a fraction of the screen size). Only the values are kept; nothing is laid out.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;
}
