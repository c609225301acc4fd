/*
 * Cycles a fading trail across the blocks. Every updateTime seconds the head moves forward one
 * block, wrapping around, and the numberOfBlocks blocks behind it fade out in steps.
 */
using System.Collections;
using UnityEngine;

public class LoadingAnimation : MonoBehaviour
{
	public float updateTime;
	public int numberOfBlocks;
	public CanvasGroup[] blocks;
	
	private int currentStep;
	
	private void Awake()
	{
		StartCoroutine(Animate());
		
		foreach (CanvasGroup cg in blocks)
			cg.alpha = 0;
	}
	
	private IEnumerator Animate()
	{
		while (true)
		{
			yield return new WaitForSeconds(updateTime);
			
			currentStep++;
			
			if (currentStep >= blocks.Length)
				currentStep = 0;
			
			foreach (CanvasGroup cg in blocks)
				cg.alpha = 0;
			
			for (int i = 0; i < numberOfBlocks; i++)
			{
				int backstep = currentStep - i;
				
				// A single wrap keeps the index in range only while numberOfBlocks is at most
				// blocks.Length.
				if (backstep < 0)
					backstep += blocks.Length;
				
				// With 8 blocks, head 1 and numberOfBlocks 3: block 1 gets 1, block 0 gets 0.67
				// and block 7 gets 0.33.
				blocks[backstep].alpha = 1f - ((float)i / (float)numberOfBlocks);
			}
		}
	}
}
