using System;

/// <summary>
/// Fill level of a decoration, from Empty through Half to Full.
/// </summary>
public enum DecorateState
{
    /// <summary>
    /// 完全空
    /// </summary>
    Empty,
    /// <summary>
    /// 有东西
    /// </summary>
    Half,
    /// <summary>
    /// 完全满
    /// </summary>
    Full,
}
