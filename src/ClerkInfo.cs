using UnityEngine;

/// <summary>
/// The portrait of a clerk in the staff screens. CharacterCreator.CreateInfoClerk puts it on each
/// portrait model; the screens also keep one on an empty object per panel as a layout template
/// (CLERKINFO_* fields), whose local position, rotation, scale and layer say where and how the
/// model sits under a slot. ClerkInfoChecker copies that layout onto each new portrait.
/// </summary>
public class ClerkInfo : MonoBehaviour
{
    /// <summary>
    /// Parents target's object under root with this template's local position, rotation and scale,
    /// and puts it and all its children on this template's layer (the layer the UI camera draws).
    /// </summary>
    public void CopyPropertyTo(ClerkInfo target, Transform root)
    {
        Transform source = transform;
        Transform dest = target.transform;
        dest.parent = root;
        dest.localPosition = source.localPosition;
        dest.localRotation = source.localRotation;
        dest.localScale = source.localScale;
        SetLayer(dest, gameObject.layer);
    }

    static void SetLayer(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; i++)
        {
            SetLayer(t.GetChild(i), layer);
        }
    }
}
