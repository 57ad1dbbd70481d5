/// <summary>
/// The project's layer numbers (Unity user layers start at 8). The values are layer indexes, as
/// gameObject.layer takes them; a raycast mask is 1 shifted left by the value.
/// </summary>
public enum GameLayerMask
{
    /// <summary>
    /// The interface layer; the floor awards (StoreAward) are clicked on it.
    /// </summary>
    NGUI = 8,
    /// <summary>
    /// A customer away from the door, or walking through it against the door's way.
    /// </summary>
    Robot = 9,
    /// <summary>
    /// A customer walking through the door in the door's way (PlayerStoreDoor).
    /// </summary>
    RobotIsOpenDoor = 10,
}
