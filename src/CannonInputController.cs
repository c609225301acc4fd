/*
 * Reads aim input, scales the axes by the cannon settings and fires at full strength when Jump is
 * pressed and then released. No input is read while timeScale is not 1, or for one frame after any
 * GamePaused event.
 */
using UnityEngine;

public class CannonInputController : InputController, ICannonController
{
    public Cannon Cannon { get; set; }

    private bool gameWasPaused = false;

    private bool jumpButtonDown = false;

    public void CannonAwake()
    {
    }

    public void CannonStart()
    {
        GameLevelManager.Instance.GamePaused += HandleGamePaused;
    }

    /// <summary>
    /// Clears the pressed state so a press made before a pause cannot fire after it.
    /// </summary>
    void HandleGamePaused(bool paused)
    {
        jumpButtonDown = false;
        gameWasPaused = true;
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (Time.timeScale != 1f)
        {
            jumpButtonDown = false;
            return;
        }

        
        if (gameWasPaused)
        {
            gameWasPaused = false;
            return;
        }

        base.Update();

        // CannonTransformController multiplies by the same factor again, so a factor of 0.5 gives
        // a quarter of the rotation speed.
        Horizontal *= Cannon.Settings.horizontalInputSpeedFactor;
        Vertical *= Cannon.Settings.verticalInputSpeedFactor;

        if (!jumpButtonDown)
        {
            if (Time.timeScale == 1f && Input.GetButtonDown("Jump"))
            {
                jumpButtonDown = true;
            }
        }
        else
        {
            if (Time.timeScale == 1f && Input.GetButtonUp("Jump") && jumpButtonDown)
            {
                FireCannon(1f);
            }
            else if (Time.timeScale != 1f)
            {
                jumpButtonDown = false;
            }
        }
    }

    public void FireCannon(float strength01)
    {
        Cannon.FireCannon(strength01);
    }

    /// <summary>
    /// Empty overrides: touch gestures and mouse clicks do nothing here.
    /// </summary>
    protected override void TouchGestureMade(TouchGesturesPad.Gesture gesture)
    {
    }

    protected override void MouseButtonClicked(MouseButtonsPad.MouseButtons button)
    {
    }
}
