/// <summary>
/// A part of the cannon. Cannon hands itself to every one under it, then calls CannonAwake on all
/// of them before CannonStart on any.
/// </summary>
public interface ICannonController
{
	Cannon Cannon { get; set; }

	void CannonAwake();

	void CannonStart();
}
