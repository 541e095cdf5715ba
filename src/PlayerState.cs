/// <summary>
/// Two values a player state takes: idle and jump.
/// </summary>
internal enum PlayerState
{
    idle,
    jump,
}
