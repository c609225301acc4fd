/*
 * Player-specific input layer on top of InputController: after the base reads the axes it scales
 * them by the player's settings, and it turns the Jump button, a tap gesture or a right mouse
 * click into a Salto trick while the game runs at full time scale.
 */
using UnityEngine;

public class PlayerInputController : InputController, IPlayerController
{
    public Player Player { get; set; }

    public virtual void PlayerAwake()
    {
    }

    public virtual void PlayerStart()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Update()
    {
        base.Update();

        // Applied every frame after base.Update, so the scaled values are what other components
        // read.
        Horizontal *= Player.Settings.horizontalInputSpeedFactor;
        Vertical *= Player.Settings.verticalInputSpeedFactor;

        CheckInputForTricks();
    }

    protected virtual void CheckInputForTricks()
    {
        if (IsGamePaused())
            return;

        if (Input.GetButtonDown("Jump"))
        {
            Player.Tricks.StartTrick(PlayerTricks.Salto);
        }
    }

    protected override void TouchGestureMade(TouchGesturesPad.Gesture gesture)
    {
        if (IsGamePaused())
            return;

        switch (gesture.type)
        {
            case TouchGesturesPad.Gestures.Tap:
                Player.Tricks.StartTrick(PlayerTricks.Salto);
                break;
            default:
                break;
        }
    }

    protected override void MouseButtonClicked(MouseButtonsPad.MouseButtons button)
    {
        if (IsGamePaused())
            return;

        switch (button)
        {
            case MouseButtonsPad.MouseButtons.Right:
                Player.Tricks.StartTrick(PlayerTricks.Salto);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Any time scale below 1, including slow motion, counts as paused.
    /// </summary>
    bool IsGamePaused()
    {
        if (Time.timeScale < 1f)
            return true;

        return false;
    }
}
