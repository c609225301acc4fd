/*
 * Coin visuals that pick gold, silver or bronze on start, choosing at random if the type is
 * Random. It activates the matching child visual and sets the collider radius and the pickup score
 * from per-type arrays indexed by the enum value. On pickup it plays that type's sound and counts
 * the coin toward a streak shared by all coins through static fields. A gap of two seconds resets
 * the streak, and counts of 5, 12 and 25 show yells of rising level.
 */
using UnityEngine;


[ExecuteInEditMode]
public class PlayerCoinPickupVisuals : PlayerPickupVisuals 
{
	public enum CoinType
	{
		/// <summary>
		/// -1 only marks "choose one". SetCoinType replaces it before the value indexes any array.
		/// </summary>
		Random = -1,
		Gold = 0,
		Silver = 1,
		Bronze = 2
	}
	
	private const float collectableMaxInterval = 2.0f;

	[Header("Coins")]
	public CoinType type = CoinType.Random;
	
	/// <summary>
	/// Indexed by the coin type value 0 to 2, so this array and ValueForType need at least three
	/// entries.
	/// </summary>
	public float[] SphereColliderSize;
	
	public int[] ValueForType;

	public GameObject[] coinTypeVisuals;

	private static int currentCollectablesCount;

	private static float previousCollectableTime;
	
	protected override void Awake() 
	{
		base.Awake();
		
		transform.Rotate(transform.up, Random.Range(0f, 360f));

		GetComponent<PlayerPickup>().OnPickedUp += HandlePickup;
	}

	void HandlePickup (PlayerPickup p)
	{
		switch(type)
		{
		case CoinType.Bronze:
			AudioManager.PlaySFX(Clips.SFX.InteractableCoinBronze);
			break;
		case CoinType.Silver:
			AudioManager.PlaySFX(Clips.SFX.InteractableCoinSilver);
			break;
		case CoinType.Gold:
			AudioManager.PlaySFX(Clips.SFX.InteractableCoinGold);
			break;
		default:
			Debug.LogError("Not recognized coin type!");
			break;
		}

		DoYell ();
	}
	
	public void OnValidate() 
	{
	}
	
	protected override void OnDestroy() 
	{
		base.OnDestroy();
		CancelYells ();
	}

	protected override void Start() 
	{
		base.Start();
		// Not in the editor, where a Random type would be fixed and saved with the scene.
		if (Application.isPlaying)
			SetCoinType ();
	}
	
	[ContextMenu("SetCoin")]
	private void SetCoinType()
	{
		if (type == CoinType.Random)
		{
			// The integer Random.Range excludes its upper bound, so this gives 0, 1 or 2.
			type = (CoinType) Random.Range(0, 3);
		}
		for(int i = 0; i < coinTypeVisuals.Length; ++i)
		{
			// Only the visual at the type's index stays active; any entries past index 2 are all
			// switched off.
			coinTypeVisuals[i].SetActive(i == (int) type);
		}
		
		transform.GetComponent<SphereCollider>().radius = SphereColliderSize[(int)type];
		
		transform.GetComponent<PlayerPickup>().score = ValueForType[(int)type];
	}

	static private void DoYell() {
		// Example: coins at 1.0, 2.5 and 4.0 s count 1, 2 and 3, and a coin at 6.5 s starts over
		// at 1.
		if (currentCollectablesCount == 0 || Time.time - previousCollectableTime >= PlayerCoinPickupVisuals.collectableMaxInterval) {
			currentCollectablesCount = 1;
		} else {
			currentCollectablesCount++;
		}
		previousCollectableTime = Time.time;
		if (YellManager.IsYelling)
		{
			// Only do one at a time
			currentCollectablesCount--;
			return;
		}
		// Exact matches, so each level fires once per streak, when the count reaches that number.
		if (currentCollectablesCount == 25) {
			// do yell
			YellManager.ShowYell(YellManager.Type.PosHi);
		} else if (currentCollectablesCount == 12) {
			// do yell
			YellManager.ShowYell(YellManager.Type.PosMid);
		} else if (currentCollectablesCount == 5) {
			// do yell
			YellManager.ShowYell(YellManager.Type.PosLow);
		}
	}

	static private void CancelYells() {
		// Destroying any coin resets the streak shared by all coins.
		currentCollectablesCount = 0;
	}
}
