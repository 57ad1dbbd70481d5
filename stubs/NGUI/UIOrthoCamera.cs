// Stand-in for NGUI 2.x's UIOrthoCamera: sizes an orthographic UI camera to the screen. Nothing here
// reads it but its enabled flag.
using UnityEngine;

public class UIOrthoCamera : MonoBehaviour
{
}
