/*
 * Detects footfalls from each foot bone's height relative to this transform. On each footfall it
 * plays a step sound, plus snow prints or a water splash, chosen by the current StepType. A foot
 * counts as lifted once it rises above the resting height plus threasholdUp, and as landed once it
 * drops below the resting height plus threasholdDown. StepToggler changes type, and MoveState
 * turns this component on and off.
 */
using System.Collections.Generic;
using UnityEngine;

public class FootSteps : MonoBehaviour {

	public StepType type;
	public string searchName = "Platform";
	public List<Transform> feet = new List<Transform>();
	public List<bool> isStepped = new List<bool>();
	public List<StepForm> forms = new List<StepForm>();

	private Actor actor;
	private Animator animator;
	private float offsetAngle;

	private float stepY;

	/// <summary>
	/// Landing needs a lower height than lifting, so small jitter near the resting height does not
	/// fire repeated steps.
	/// </summary>
	private float threasholdDown = 0.02f;
	private float threasholdUp = 0.025f;

	void Awake() {
		actor = GetComponentInParent<Actor>();
		animator = GetComponentInParent<Animator>();
		// Every foot starts as grounded, so no step fires on the first frame.
		for (int i = 0; i < isStepped.Count; i++) {
			isStepped[i] = true;
		}
		// Yaw offset between this transform and the first foot, added to each foot's yaw when
		// orienting prints and splashes.
		offsetAngle = transform.eulerAngles.y - feet[0].eulerAngles.y;
		// stepY becomes the highest foot height above this transform at Awake. For example, feet
		// at 0.05 and 0.08 give 0.08, so a foot lifts above 0.105 and lands below 0.1.
		stepY = float.NegativeInfinity;
		foreach (var foot in feet) {
			if (foot.position.y - transform.position.y > stepY) {
				stepY = foot.position.y - transform.position.y;
			}
		}
	}

	[ContextMenu("Search")]
	void Search() {
		feet.Clear();
		isStepped.Clear();
		var bones = GetComponentsInChildren<Transform>();
		foreach (var t in bones) {
			if (t.name.Contains(searchName)) {
				feet.Add(t);
				isStepped.Add(true);
			}
		}
		int n = forms.Count;
		for (int i = n; i < feet.Count; i++)
			forms.Add(n <= 0 ? StepForm.Small : forms[n - 1]);
	}

	void Update () {
		for (int i = 0; i < feet.Count; i++) {
			float y = feet[i].position.y - transform.position.y;
			if (isStepped[i]) {
				if (y > stepY + threasholdUp) {
					isStepped[i] = false;
				}
			} else {
				if (y < stepY + threasholdDown) {
					isStepped[i] = true;
					// A step fires only on the change from lifted to grounded.
					Step(i);
				}
			}
		}
	}

	public void Step(int i) {
		switch (type) {
		case StepType.Snow:
			// forms needs an entry for every foot, and Search keeps forms at least as long as
			// feet.
			StepParticles.Emit(forms[i], feet[i].position, feet[i].eulerAngles.y + offsetAngle);
			actor.sound.Play(SoundType.StepSnow, 10f);
			break;
		case StepType.Concrete:
			actor.sound.Play(SoundType.StepFloor, 10f);
			break;
		case StepType.Metal:
			actor.sound.Play(SoundType.StepMetal, 10f);
			break;
		case StepType.Water:
			StepParticles.EmitWater(feet[i].position, feet[i].eulerAngles.y + offsetAngle);
			actor.sound.Play(SoundType.StepWater, 10f);
			break;
		case StepType.Earth:
			actor.sound.Play(SoundType.StepEarth, 10f);
			break;
		}
	}
}
