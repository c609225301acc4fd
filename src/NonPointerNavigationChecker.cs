using UnityEngine;
using UnityEngine.EventSystems;

	public class NonPointerNavigationChecker : MonoBehaviour
	{
		#region properties

		/// <summary>
		/// Runtime switch set by screens like the pause screen; IsEnabled is the fixed platform
		/// check.
		/// </summary>
		public static bool Enabled
		{
			get;
			set;
		}

		static bool IsEnabled
		{
			get
			{
				//we don't use this component in mobile platforms
				return !Application.isMobilePlatform;
			}
		}

		#endregion

		#region monobehavior

		protected virtual void Awake()
		{
			// The component disables itself on mobile, so Update never runs there.
			enabled = IsEnabled;
			Enabled = true;
		}

		protected virtual void OnEnable()
		{
			//when the scene is loaded again set selected nothing
			//this way when the gamepad press is not recognized
			//somehow, the selection is being restarted to first object

			if(Enabled && IsEnabled && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(null);
			}
		}

		protected virtual void Update()
		{
			//without event system, we can't do anything from here
			if(!Enabled || EventSystem.current == null)
				return;

			var selected = EventSystem.current.currentSelectedGameObject;
			//#if our controller has had a directional axes pressed, and we don't have anything selected, try to select something!
			bool shouldRefresh = selected == null && (Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0);


			if(shouldRefresh)
			{
				Refresh();
			}
		}

		#endregion

		public static void Refresh()
		{
			// Safe to call from anywhere; does nothing on mobile.
			if(!IsEnabled)
				return;

			//#Set the default for our current page.
			IPanel panel = IPanel.GetActivePanel();

			if(panel != null)
			{				
				//try to select a button
				var buttons = panel.GetComponentsInChildren<UnityEngine.UI.Selectable>();
				//select the first navigable one we find
				foreach(var button in buttons)
				{
					if(button != null)
					{
						// Controls with navigation set to None are skipped because they cannot be
						// moved through by gamepad.
						if(button.navigation.mode != UnityEngine.UI.Navigation.Mode.None)
						{
							EventSystem.current.SetSelectedGameObject(button.gameObject);
							break;
						}
					}
				}
			}
		}
	}
