/// <summary>
/// Named integer layer numbers used by the game, from SOLID at 0 to DISABLED at 31.
/// </summary>
public class Layers
{
	public const int SOLID = 0;

	public const int WATER = 4;

	public const int BLOCK = 8;

	public const int TRIGGER = 9;

	public const int ELEVATOR = 10;

	public const int PLAYER = 11;

	public const int LADDER = 12;

	public const int PLATFORM = 13;

	public const int DISABLED = 31;
}
