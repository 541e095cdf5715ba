/// <summary>
/// Lists two named values, UpHP then UpJump, numbered 0 and 1 in declaration order.
/// </summary>
internal enum EntityType
{
	UpHP,
	UpJump
}
