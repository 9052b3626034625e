/// <summary>
/// A checkpoint that starts a rip: timed (_countDownLength seconds, 2 when not above 0) or by
/// distance (_ripDistance metres along its local +z).
/// </summary>
public class RipPoint : CheckPoint
{
	public float _countDownLength;
	public float _ripDistance = 5f;

	protected override string _pCrossedMessage
	{
		get { return "CrossedRipPoint"; }
	}
}
