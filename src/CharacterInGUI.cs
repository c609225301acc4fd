/*
 * Builds a display-only copy of a player character inside a UI container and drives its
 * animations. SetupCharacter replaces any earlier instance, spawns the rig prefab and initializes
 * its Player for the chosen character. It can scale the model toward the character's own scale,
 * then turns off input, movement, collision and in-game cameras so the model only animates.
 * PlayCharacterAnimation plays a clip; for the standing idle it also starts a coroutine that picks
 * random idle variations at random intervals, and any other clip stops that coroutine by name.
 */
using UnityEngine;
using System.Collections;

public class CharacterInGUI : MonoBehaviour
{
	[HeaderAttribute("Character")]
    [SerializeField]
    protected GameObject playerRigPrefab;

    [SerializeField]
    protected Transform characterContainer;
    /// <summary>
    /// Played at the end of every SetupCharacter call.
    /// </summary>
    public CF_CharacterAnimations startAnimation = CF_CharacterAnimations.IdleStand;
    [SerializeField]
    protected bool relativeCharacterSizing = true;
    [SerializeField, Range(0,1)]
    protected float relativeCharacterSizingFactor = 1;

    [HeaderAttribute("Idle")]
    [SerializeField]
    protected float idleVarietyIntervalMin = 2;
    [SerializeField]
    protected float idleVarietyIntervalMax = 5;

    public Player player { get; private set; }
    public GameObject PlayerRoot { get; private set; }

    /// <summary>
    /// A null container falls back to characterContainer. Calling this again destroys the previous
    /// rig first, so each component holds at most one model.
    /// </summary>
    public void SetupCharacter(CF_Characters character, Transform container = null)
    {
        if(container == null)
        {
            container = characterContainer;
        }

        if(PlayerRoot)
        {
            Destroy(PlayerRoot);
            PlayerRoot = null;
            player = null;
        }

        PlayerRoot = Instantiate(playerRigPrefab);
        PlayerRoot.transform.SetParent(container, false);
        PlayerRoot.transform.localPosition = Vector3.zero;
        PlayerRoot.transform.localEulerAngles = Vector3.zero;
        PlayerRoot.transform.localScale = Vector3.one;

        player = PlayerRoot.GetComponentInChildren<Player>();
        // autoInitialize is cleared and characterType is set before Initialize, so the Player is
        // initialized for this character.
        player.autoInitialize = false;
        player.characterType = character;
        player.transform.localPosition = Vector3.zero;
        player.transform.localEulerAngles = Vector3.zero;
        player.transform.localScale = Vector3.one;
        player.Initialize();

        if(relativeCharacterSizing)
        {
            // Example: with a settings scale of 1.4 and a factor of 0.5, the root scale becomes
            // 1.2 on each axis.
            PlayerRoot.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * player.Settings.scale, relativeCharacterSizingFactor);
        }

        player.Input.enabled = false;
        player.Transform.enabled = false;
        player.Collision.DisableCollision(true);

        foreach(var camera in player.inGameCameras)
        {
            if(camera != null)
            {
                camera.SetActive(false);
            }
        }

        PlayCharacterAnimation(startAnimation);
    }

    public void PlayCharacterAnimation(CF_CharacterAnimations animation)
    {
        if(!player || !player.Animations)
        {
            return;
        }

        player.Animations.PlayAnimation(animation);
        // The coroutine is stopped before any restart so at most one idle-variety loop runs. The
        // string form is needed because the coroutine is started by name.
        StopCoroutine("RunRandomIdleVariety");

        if(animation == CF_CharacterAnimations.IdleStand)
        {
            StartCoroutine("RunRandomIdleVariety");
        }
    }

    /// <summary>
    /// Runs until stopped. It plays each variation on the animations directly, since
    /// PlayCharacterAnimation would stop this coroutine by name.
    /// </summary>
    protected virtual IEnumerator RunRandomIdleVariety()
    {
        var animations = new CF_CharacterAnimations[]
        {
            CF_CharacterAnimations.IdleVariation1,
            CF_CharacterAnimations.IdleVariation2,
        };

        while(true)
        {
            // The int overload of Random.Range excludes its upper bound, so the index is 0 or 1
            // and either variation can be picked.
            player.Animations.PlayAnimation(animations[Random.Range(0, animations.Length)]);
            // The float overload includes both ends, so each wait lies between the min and max
            // intervals in seconds.
            yield return new WaitForSeconds(Random.Range(idleVarietyIntervalMin, idleVarietyIntervalMax));
        }
    }
}
