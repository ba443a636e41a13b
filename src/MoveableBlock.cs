/// <summary>
/// A Player subclass that advances its own movement by calling Step every frame.
/// </summary>
public class MoveableBlock : Player
{
	private void Update()
	{
		Step();
	}
}
