namespace MelroNex
{
    /// <summary>
    /// Each axis has a forward and a Reverse member, numbered 0 through 5.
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
