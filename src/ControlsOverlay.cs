/*
 * A controls help overlay with a standalone section and a mobile section, each holding buttons
 * that open the page for one input method. Awake shows the section for the current platform, swaps
 * the two in the editor when switchOnEditor is set, and subscribes to the overlay's activation
 * events. On activation it opens the controller page if a controller is present, otherwise the
 * keyboard page, or the touch page on mobile; on deactivation it closes all five pages.
 * SelectButton marks the chosen button as selected and the rest as normal.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class ControlsOverlay : OverlayPanelImplementor {

    public GameObject standaloneContainer;
    public GameObject mobileContainer;
    public bool switchOnEditor;

    [Space(8)]
    public Button keyboardButton;
    public Button controllerButton;
    public Button mouseButton;
    public Button touchButton;
    public Button tiltButton;
    
    [Space(8)]
    public IPanel keyboardPanel;
    public IPanel controllerPanel;
    public IPanel mousePanel;
    public IPanel touchPanel;
    public IPanel tiltPanel;

    protected override void Awake()
    {
        base.Awake();

        standaloneContainer.SetActive(!Application.isMobilePlatform);
        mobileContainer.SetActive(Application.isMobilePlatform);

        // Lets the mobile layout be previewed in the editor.
        if(switchOnEditor && Application.isEditor)
        {
            standaloneContainer.SetActive(Application.isMobilePlatform);
            mobileContainer.SetActive(!Application.isMobilePlatform);
        }

        Panel.OnActivated += HandlePanelActivated;
        Panel.OnDeactivated += HandlePanelDeactivated;
    }

    private void HandlePanelActivated(IPanel panel)
    {
        if(standaloneContainer.activeSelf)
        {
            if(Controllers.ControllerPresent)
            {
                Button_Controller();
            }
            else
            {
                Button_Keyboard();
            }
        }

        // This check is independent of the one above, so if both sections were active the touch
        // page would also open.
        if (mobileContainer.activeSelf)
        {
            Button_Touch();
        }
    }
    
    private void HandlePanelDeactivated(IPanel panel)
    {
        keyboardPanel.Deactivate();
        controllerPanel.Deactivate();
        mousePanel.Deactivate();
        touchPanel.Deactivate();
        tiltPanel.Deactivate();
    }

    public void Button_Keyboard()
    {
        SelectButton(keyboardButton);
        keyboardPanel.Activate();
    }

    public void Button_Controller()
    {
        SelectButton(controllerButton);
        controllerPanel.Activate();
    }

    public void Button_Mouse()
    {
        SelectButton(mouseButton);
        mousePanel.Activate();
    }

    public void Button_Touch()
    {
        SelectButton(touchButton);
        touchPanel.Activate();
    }

    public void Button_Tilt()
    {
        SelectButton(tiltButton);
        tiltPanel.Activate();
    }

    public void SelectButton(Button button)
    {
        var buttons = new Button[] { keyboardButton, controllerButton, mouseButton, touchButton, tiltButton };
        foreach(var b in buttons)
        {
            // Buttons without a SelectableTransitionStates component are skipped.
            var state = b.GetComponent<SelectableTransitionStates>();
            if(state)
            {
                state.UpdateState(b == button ? (int)SelectableTransitionStates.States.Selected : (int)SelectableTransitionStates.States.Normal);
            }
        }
    }
}
