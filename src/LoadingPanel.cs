/// <summary>
/// Loading screen of the "Loading" scene. It survives the next scene load, so it stays up while the
/// target scene starts; the arriving scene removes it.
/// </summary>
public class LoadingPanel : IPanel
{
	protected override void Awake()
	{
		base.Awake();
		DontDestroyOnLoad(transform.root.gameObject);
	}
}
