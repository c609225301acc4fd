/*
 * Calls ManagedUpdate on all registered pickup visuals from one Update, creating its own
 * GameObject on the first registration.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerPickupVisualsManager : MonoBehaviour 
{
	static List<PlayerPickupVisuals> staticList = new List<PlayerPickupVisuals>();
	static PlayerPickupVisualsManager manager = null;

	public static void Register(PlayerPickupVisuals visuals)
	{
		if (manager == null) {
			manager = new GameObject("[PlayerPickupVisualsManager]").AddComponent<PlayerPickupVisualsManager>();
		}
		staticList.Add(visuals);
	}

	private PlayerPickupVisuals[] visualsArray;

	void Start()
	{
		// Takes a snapshot at Start. Visuals registered later go into staticList but are not in
		// this array.
		visualsArray = staticList.ToArray();
		staticList.Clear();
	}
	
	void Update()
	{
		float delta = Time.deltaTime;
		foreach(PlayerPickupVisuals visuals in visualsArray)
		{
			visuals.ManagedUpdate(delta);
		}
	}
}
