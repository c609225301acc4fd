/*
 * Shows a speed gauge only while the player is in flight after being fired, and each frame sets
 * the gauge image's color and fill from the speed percentage. Start finds player 0 when none is
 * assigned, subscribes to the fire and land events, and hides the HUD until the first shot.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHUDController : MonoBehaviour
{

    [SerializeField]
    private Player player;

    [Header("Settings")]
    public bool autoFindPlayer = true;

    [Range(0, 1)]
    public float maximumAngle;

    [Range(0, 1)]
    public float minimumAngle;

    [Range(0, 1)]
    public float boostAngle;

    [System.Serializable]
    public class PercentageElement
    {
        public Image visuals;
        public Color[] colors;
        public Color overshootColor;

    }

    [Header("Visuals")]
    public PercentageElement speed;
    public PercentageElement height;

    [Header("Follow Transform")]
    public string followTransformTag = "PlayerHUD";
    public float followTransformMoveSpeed = 10f;
    public float followTransformRotateSpeed = 10f;
    private Transform followTransform;

    protected virtual void Start()
    {
        if (player == null && autoFindPlayer)
            player = Player.Retrieve(0);

        player.Landed += HandlePlayerLanded;
        player.FiredFromCannon += HandlePlayerFired;

        // Hiding here stops Update until FiredFromCannon reactivates the object; the event
        // handlers still run while it is inactive.
        gameObject.SetActive(false);
    }

    private void HandlePlayerFired(Player p)
    {
        gameObject.SetActive(true);
    }

    protected virtual void HandlePlayerLanded(Player player)
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        UpdateInterface();
    }

    protected virtual void UpdateInterface()
    {
        if (player)
        {
            UpdateElement(speed, player.Transform.CurrentSpeedPercentage);
        }
    }

    protected virtual void UpdateElement(PercentageElement element, float perc)
    {
        if (perc <= 1)
        {
            // Up to 100 percent, the color is interpolated across the colors array. With 3 colors
            // and 0.75, col_ip is 1.5, so colors[1] and colors[2] are mixed half and half.
            float col_ip = perc * (element.colors.Length - 1);
            Color c1 = element.colors[Mathf.Clamp((int)(col_ip), 0, element.colors.Length - 1)];
            Color c2 = element.colors[Mathf.Clamp((int)(col_ip + 1), 0, element.colors.Length - 1)];
            float c_ip = col_ip - ((int)col_ip);
            element.visuals.color = Color.Lerp(c1, c2, c_ip);
        }
        else
        {
            element.visuals.color = element.overshootColor;
        }

        float a1 = minimumAngle;
        float a2 = boostAngle;

        // Fill runs from minimumAngle to boostAngle for 0 to 100 percent, then from boostAngle to
        // maximumAngle for 100 to 200 percent, where it stops. With boost 0.6 and maximum 0.9, 150
        // percent gives 0.75.
        float angleValue =  a1 + ((a2 - a1) * Mathf.Clamp01(perc));

        if (perc > 1)
        {
            a1 = boostAngle; a2 = maximumAngle;
            angleValue = a1 + ((a2 - a1) * (Mathf.Clamp(perc, 1f, 2) - 1f));
        }

        element.visuals.fillAmount = angleValue;
    }

    protected virtual void FollowTransform()
    {
        if (followTransform != null)
        {
        }
    }
}
