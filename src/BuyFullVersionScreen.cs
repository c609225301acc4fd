/*
 * A panel that persists across scenes and offers the full version. Show finds and activates it,
 * Cancel closes it, and the store button opens the configured URL and then closes it.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;

public class BuyFullVersionScreen : IPanel
{
	public static void Show()
	{
		Find<BuyFullVersionScreen>().Activate();
	}

	protected override void Awake()
	{
		base.Awake();

		DontDestroyOnLoad(gameObject);

		Deactivate();
	}

	public override void Activate()
	{
		base.Activate();

		// The selection is cleared on each open and close, so no button stays selected across the
		// switch.
		if(EventSystem.current)
			EventSystem.current.SetSelectedGameObject(null);
	}

	public override void Deactivate()
	{
		base.Deactivate();

		if(EventSystem.current)
			EventSystem.current.SetSelectedGameObject(null);
	}

	public void Button_Cancel()
	{
		Deactivate();
	}

	public void Button_ToStore()
	{
		Application.OpenURL(LoadConfigDynamic.FullversionURL);
		Deactivate();
	}


}
