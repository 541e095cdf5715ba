/// <summary>
/// Declares three values, numbered 0, 1 and 2 in the order listed.
/// </summary>
internal enum RewardTextEnum
{
    很棒,
    精准,
    完美
}
