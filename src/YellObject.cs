/*
 * Plays a one-shot pop-up text for one of four types. It tints the text, shows the matching
 * particle object if set, grows from zero, holds, fades the canvas group out and then destroys
 * itself. Higher tiers grow larger and faster, and the top tier also shakes. The iTween tweens all
 * ignore time scale.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class YellObject : MonoBehaviour {

	public Text text;
	public CanvasGroup cg;

	public Color32 colorNeg;
	public Color32 colorPosLow;
	public Color32 colorPosMid;
	public Color32 colorPosHi;

	public GameObject particleNeg;
	public GameObject particlePosLow;
	public GameObject particlePosMid;
	public GameObject particlePosHi;

	public void StartAnimation(YellManager.Type type) {
		// Any other type starts nothing, so the object is neither animated nor destroyed.
		switch (type) {
		case YellManager.Type.Neg:
			StartCoroutine(AnimateNeg());
			break;
		case YellManager.Type.PosLow:
			StartCoroutine(AnimatePosLow());
			break;
		case YellManager.Type.PosMid:
			StartCoroutine(AnimatePosMid());
			break;
		case YellManager.Type.PosHi:
			StartCoroutine(AnimatePosHi());
			break;
		default:
			break;
		}
	}

	private IEnumerator AnimateNeg() {
		text.color = colorNeg;

		if (particleNeg != null) {
			particleNeg.SetActive(true);
		}

		transform.localScale = Vector3.zero;
		// Grows from zero to half size in 0.3 s; the 0.6 s wait covers that plus 0.3 s on screen
		// before the fade.
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", Vector3.one * 0.5f,
			"time", 0.3f,
			"easetype", iTween.EaseType.easeInQuad,
			"ignoretimescale", true)
		);

		yield return new WaitForSeconds(0.6f);

		// iTween sends each value from 1 to 0 to UpdateAlpha by name, so renaming that method
		// breaks the fade.
		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.0f,
			"to", 0.0f,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutQuad,
			"onupdate", "UpdateAlpha",
			"ignoretimescale", true)
		);

		// Waiting the fade time plus one frame lets the last alpha update land before Destroy.
		yield return new WaitForSeconds(0.25f);
		yield return null;

		Destroy(gameObject);
	}

	private IEnumerator AnimatePosLow() {
		text.color = colorPosLow;
		
		if (particlePosLow != null) {
			particlePosLow.SetActive(true);
		}

		transform.localScale = Vector3.zero;
		// Low tier: grows to half size in 0.2 s, then stays on screen 0.6 s before the fade.
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", Vector3.one * 0.5f,
			"time", 0.2f,
			"easetype", iTween.EaseType.easeInQuad,
			"ignoretimescale", true)
		);

		yield return new WaitForSeconds(0.8f);

		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.0f,
			"to", 0.0f,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutQuad,
			"onupdate", "UpdateAlpha",
			"ignoretimescale", true)
		);

		yield return new WaitForSeconds(0.25f);
		yield return null;

		Destroy(gameObject);
	}

	private IEnumerator AnimatePosMid() {
		text.color = colorPosMid;
		
		if (particlePosMid != null) {
			particlePosMid.SetActive(true);
		}

		transform.localScale = Vector3.zero;
		// Mid tier: grows to three-quarter size in 0.15 s, then stays on screen 0.7 s.
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", Vector3.one * 0.75f,
			"time", 0.15f,
			"easetype", iTween.EaseType.easeInQuad,
			"ignoretimescale", true)
		);

		yield return new WaitForSeconds(0.85f);

		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.0f,
			"to", 0.0f,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutQuad,
			"onupdate", "UpdateAlpha",
			"ignoretimescale", true)
		);

		yield return new WaitForSeconds(0.25f);
		yield return null;

		Destroy(gameObject);
	}

	private IEnumerator AnimatePosHi() {
		text.color = colorPosHi;

		if (particlePosHi != null) {
			particlePosHi.SetActive(true);
		}
		
		transform.localScale = Vector3.zero;
		// High tier: grows to full size in 0.15 s. A 0.8 s z shake starts at 0.3 s, and the fade
		// begins at 0.85 s while the shake still runs.
		iTween.ScaleTo(gameObject, iTween.Hash(
			"scale", Vector3.one * 1.0f,
			"time", 0.15f,
			"easetype", iTween.EaseType.easeOutSine,
			"ignoretimescale", true)
		);

		yield return new WaitForSeconds(0.3f);

		iTween.ShakeRotation(gameObject, iTween.Hash(
			"z", 2.0f,
			"time", 0.8f,
			"ignoretimescale", true)
		);

		yield return new WaitForSeconds(0.55f);

		iTween.ValueTo(gameObject, iTween.Hash(
			"from", 1.0f,
			"to", 0.0f,
			"time", 0.25f,
			"easetype", iTween.EaseType.easeOutQuad,
			"onupdate", "UpdateAlpha",
			"ignoretimescale", true)
		);

		yield return new WaitForSeconds(0.25f);
		yield return null;

		Destroy(gameObject);
	}

	/// <summary>
	/// Receives the fade tween's updates and fades the whole canvas group, so the text and its
	/// children fade together.
	/// </summary>
	private void UpdateAlpha(float a) {
		cg.alpha = a;
	}

}
