namespace MotionLibrary
{
    /// <summary>
    /// The boxed type a motion's start and end hold. Motion picks its interpolation by this value.
    /// </summary>
    public enum PropertyType
    {
        Float,
        Vector2,
        Vector3,
        Quaternion,
        Color,
    }
}
