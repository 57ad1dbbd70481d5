/// <summary>
/// Index of a decoration group in Player.decorateStorage.groups, in the order
/// RuntimeGame.InitGame adds them: 地板, 門窗, 飾品, 貨架.
/// </summary>
public enum ModelType
{
    GROUND = 0,
    FRAGEMENT = 1,
    DECORATE = 2,
    SHELF = 3,
}
