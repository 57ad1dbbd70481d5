/// <summary>
/// Tooltip of a store expansion (地板 group) or a door or floor finish (門窗 group) in the
/// decoration menu (SelectMenuUI): the same fields as an ornament's tooltip.
/// </summary>
public class ExpansionCommentHelper : DecorateCommentHelper
{
}
