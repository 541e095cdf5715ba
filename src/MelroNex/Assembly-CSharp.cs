internal enum PlayerState
{
    idle,
    jump,
}

/// <summary>
/// Three landing praise grades, ordered from good to perfect.
/// </summary>
internal enum RewardTextEnum
{
    很棒,
    精准,
    完美
}

namespace MelroNex
{
    /// <summary>
    /// Six axis directions, both ways along x, y and z.
    /// </summary>
    public enum AxisEnum
    {
        x,
        xReverse,
        y,
        yReverse,
        z,
        zReverse,
    }
}
