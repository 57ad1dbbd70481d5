/// <summary>
/// The decoration menu's class tabs. Each value is the digit that ends its tab button's name
/// (货架类别_地板_0 … 货架类别_货架_3) and the index of that group in Player.decorateStorage.groups.
/// </summary>
public enum DecorateClass
{
    GROUND = 0,
    FRAGEMENT = 1,
    DECORATE = 2,
    SHELF = 3,
}
