/*
 * Shows a star and background sprite pair, and when hidden plays a short animation in which they
 * fall and fade before the object deactivates. Awake caches the starting positions and the
 * sprites, and ResetPosition restores them with full white color. Setting Visible to true kills
 * any running sequence and shows the pair at rest. Setting it to false starts Dismiss only when
 * the object is active and no sequence is running, so a second hide during the fall is ignored.
 */
using UnityEngine;
using Holoville.HOTween;

public class StarEffect : MonoBehaviour {

	public GameObject star;
	public GameObject backround;

	private Vector3 backroundInitPos;
	private Vector3 starInitPos;
	private tk2dSprite bgSprite;
	private tk2dSprite starSprite;
	private Sequence seq;

	public bool Visible{
		set{
			if (value) {
				
				if (seq != null && !seq.isComplete) {
					seq.Kill();
					seq = null;
				}

				ResetPosition();
				gameObject.SetActive (true);

			} else {

				if (gameObject.activeSelf) {
					if (seq == null || seq.isComplete) {
						Dismiss ();
					}
				}
			}
		}

		get{
			return gameObject.activeSelf;
		}
	}

	void Awake(){
		backroundInitPos = backround.transform.localPosition;
		starInitPos = star.transform.localPosition;
		bgSprite = backround.GetComponent<tk2dSprite> ();
		starSprite = star.GetComponent<tk2dSprite> ();
	}


	void ResetPosition(){
		backround.transform.localPosition = backroundInitPos;
		star.transform.localPosition = starInitPos;
		bgSprite.color = Color.white;
		starSprite.color = Color.white;
	}

	void Dismiss()
	{
		Sound.Play ("fall-star");

		if ( seq != null && !seq.isComplete ) {
			seq.Kill();
		}

		ResetPosition();

		// The object must stay active while the tweens run; the OnComplete callback resets it and
		// deactivates it afterwards.
		gameObject.SetActive (true);
		seq = new Sequence(new SequenceParms().OnComplete(delegate() {
			ResetPosition();
			gameObject.SetActive(false);
		}));

		// Both sprites drop two units below their cached start.
		Vector3 backroundDest = backroundInitPos + Vector3.down * 2;
		Vector3 starDest = starInitPos + Vector3.down * 2;
		TweenParms parms;

		parms = new TweenParms().Prop ("localPosition", starDest).Ease (EaseType.EaseInQuad);
		seq.Append ( HOTween.To (star.transform, 0.5f, parms));

		parms = new TweenParms().Prop ("color", Color.clear).Ease (EaseType.EaseInQuad);
		seq.Insert (0, HOTween.To (starSprite, 0.5f, parms));

		parms = new TweenParms().Prop ("localPosition", backroundDest).Ease (EaseType.EaseInQuad);
		// The background starts 0.2 seconds after the star, so the whole sequence lasts 0.7
		// seconds.
		seq.Insert (0.2f, HOTween.To (backround.transform, 0.5f, parms));

		parms = new TweenParms().Prop ("color", Color.clear).Ease (EaseType.EaseInQuad);
		seq.Insert (0.2f, HOTween.To (bgSprite, 0.5f, parms));

		seq.Play ();
	}
}
