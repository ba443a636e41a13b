public class MoveableBlock : Player
{
	private void Update()
	{
		Step(false, false, false, false, false, false, false, false, false, false, false, false);
	}
}
