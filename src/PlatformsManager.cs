/*
 * Builds the stacking tower: it spawns each moving platform above the previous one and, when the
 * player stops it, trims, grows or drops it by how far it lands from the frozen platform below.
 * spawnPlatform picks direction, height and start position from the last list entry, and
 * freezeLastSpawned measures the offset along that platform's movement axis. The two share
 * platformAnimationDuration, the perfect-match streak in Model and the ordered platforms list.
 * Start must run before either, since it fills the object pools and seeds the list with
 * initialPlatform; reset restores that state between rounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformsManager : MonoBehaviour {

	private const string POOL_KEY_PLATFORM = "platform";
	private const string POOL_KEY_PLATFORM_PIECE = "platform_piece";
	private const string POOL_KEY_PERFECT_EFFECT = "perfect_effect";
	private const string POOL_KEY_GAIN_EFFECT = "gain_effect";
	private const string POOL_KEY_QUAD_EFFECT = "quad_effect";
	public const string POOL_KEY_RUBY = "ruby";
	public const string POOL_KEY_RUBY_EFFECT = "ruby_effect";

	public GameObject platformsContainer;

	public GameObject initialPlatform;
	public GameObject platformPrefab;
	public GameObject platformPiecePrefab;
	public GameObject perfectMatchEffectPrefab;
	public GameObject gainPlatformEffectPrefab;
	public GameObject quadPlatformEffectPrefab;
	public GameObject rubyPrefab;
	public GameObject rubyConsumptionEffect;

	/// <summary>
	/// Ordered bottom to top; index 0 is always initialPlatform after Start or reset, and at most
	/// the last entries are still moving (not frozen).
	/// </summary>
	[System.NonSerialized]
	public List<GameObject> platforms;
	/// <summary>
	/// Movement tween length shared by spawnPlatform, which shortens it on every spawn, and
	/// freezeLastSpawned, which recomputes it on a miss or a gain.
	/// </summary>
	[System.NonSerialized]
	public float platformAnimationDuration;
	[System.NonSerialized]
	public Vector3 rubyInitialScale;
	/// <summary>
	/// Set only on a full miss: the dropped platform leaves the list but is kept here so reset can
	/// still return it to its initial state.
	/// </summary>
	[System.NonSerialized]
	public GameObject missedPlatform;

	private Colors colors;

	/// <summary>
	/// Every pooled piece ever handed out, held once each, so reset can reset all pieces whether or
	/// not they are still falling.
	/// </summary>
	public List<GameObject> platformPieces;

	/// <summary>
	/// Colour index for the next paint; spawnPlatform increments it before painting, so consecutive
	/// platforms step through the palette.
	/// </summary>
	private int colorCounter = 0;

	private Color previousColor = new Color();
	private Color futureColor = new Color();
	private Vector3 containerInitialPosition;
	/// <summary>
	/// Last shift (0 to 2) used for full-size perfect sounds, kept so the next shift can differ
	/// from it.
	/// </summary>
	private int lastPerfectSoundStrengthShift = 0;

	private System.Random randd;

	/// <summary>
	/// Runs before Start, so the cached component is available to anything invoked from Start.
	/// </summary>
	void Awake() {
		colors = GetComponent<Colors>();
		containerInitialPosition = platformsContainer.transform.position;
	}
	// Use this for initialization
	void Start () {
		ObjectsPool.inst.createPool(POOL_KEY_PLATFORM, platformPrefab, Config.inst.PLATFORMS_POOL_SIZE);
		ObjectsPool.inst.createPool(POOL_KEY_PLATFORM_PIECE, platformPiecePrefab, Config.inst.PLATFORM_PIECES_POOL_SIZE);
		ObjectsPool.inst.createPool(POOL_KEY_PERFECT_EFFECT, perfectMatchEffectPrefab, Config.inst.PERFECT_EFFECT_POOL_SIZE);
		ObjectsPool.inst.createPool(POOL_KEY_GAIN_EFFECT, gainPlatformEffectPrefab, Config.inst.GAIN_EFFECT_POOL_SIZE);
		ObjectsPool.inst.createPool(POOL_KEY_RUBY, rubyPrefab, Config.inst.RUBY_POOL_SIZE);
		ObjectsPool.inst.createPool(POOL_KEY_RUBY_EFFECT, rubyConsumptionEffect, Config.inst.RUBY_POOL_SIZE);
		// Reads the ruby scale from a pooled instance, so it needs the ruby pool created just
		// above.
		rubyInitialScale = ObjectsPool.inst.getObject(POOL_KEY_RUBY).transform.localScale;

		platforms = new List<GameObject>();
		platforms.Add(initialPlatform);
		platformPieces = new List<GameObject>();
	}

	/// <summary>
	/// Stacks a new pooled platform on top of the last list entry, places it at the start of its
	/// movement and starts its animation.
	/// </summary>
	public void spawnPlatform(bool forRevive = false) {
		if(!Tutorial.inst.stepCompleted(Tutorial.STEP_START)) {
			Config.inst.currentAnimationArea = Config.inst.PLATFORM_ANIMATION_AREA_TUTORIAL;
		} else {
			Config.inst.currentAnimationArea = Config.inst.PLATFORM_ANIMATION_AREA_DEFAULT;
		}

		// The newest platform is the one stacked on, whether or not it was frozen.
		GameObject targetPlatform = platforms[platforms.Count - 1];
		Vector3 targetPlatformPosition = targetPlatform.transform.localPosition;
		Platform targetPlatformScript = (targetPlatform.GetComponent(typeof(Platform)) as Platform);

		// Each spawn shortens the movement tween by one step, never below the configured minimum.
		platformAnimationDuration = Mathf.Max(platformAnimationDuration - Config.inst.PLATFORM_ANIMATION_DURATION_STEP, Config.inst.PLATFORM_ANIMATION_DURATION_MIN);

		targetPlatformPosition = targetPlatform.transform.localPosition;

		GameObject newPlatform = ObjectsPool.inst.getObject(POOL_KEY_PLATFORM);
		// The material is copied from initialPlatform, so a skin set via changeSkin carries over
		// to new platforms.
		newPlatform.GetComponent<Renderer>().sharedMaterial = initialPlatform.GetComponent<Renderer>().sharedMaterial;
		newPlatform.transform.SetParent(platformsContainer.transform, false);
		Platform newPlatformScript = (newPlatform.GetComponent(typeof(Platform)) as Platform);
		newPlatformScript.cloneTexture(targetPlatformScript);

		// Decides axis and side before any positions are derived, since the offsets below depend
		// on both.
		manageSpawnDirection(ref newPlatformScript, ref targetPlatformScript);

		float animationArea = Config.inst.currentAnimationArea;

        Vector3 newPlatformScale = targetPlatform.transform.localScale;
		// Without a fixed height, thickness follows the footprint area of the platform below. E.g.
		// initial 4×1×4 gives a ratio of 1/sqrt(16)=0.25; a target of 2×?×4 gives y = sqrt(8)·0.25
		// ≈ 0.71.
		if(!Config.inst.FIXED_HEIGHT) {
            float baseScaleShrink = initialPlatform.transform.localScale.y / Mathf.Sqrt(initialPlatform.transform.localScale.x * initialPlatform.transform.localScale.z);
            newPlatformScale.y = Mathf.Sqrt(targetPlatform.transform.localScale.x * targetPlatform.transform.localScale.z) * baseScaleShrink;
            // The animation area shrinks with the larger footprint axis's loss from initial,
            // scaled by CAMERA_ZOOM_RATE. E.g. area 10, x 2 of initial 4, rate 0.5: 10 −
            // 10·0.5·0.5 = 7.5.
            if(newPlatformScale.x > newPlatformScale.z) {
                animationArea -= animationArea * (1f - newPlatformScale.x / initialPlatform.transform.localScale.x) * Config.inst.CAMERA_ZOOM_RATE;
            } else {
                animationArea -= animationArea * (1f - newPlatformScale.z / initialPlatform.transform.localScale.z) * Config.inst.CAMERA_ZOOM_RATE;
            }
        }

        // Fixed height moves up one full initial thickness; otherwise it moves by half of each of
        // the two stacked thicknesses so they touch.
        float addY = Config.inst.FIXED_HEIGHT ? initialPlatform.transform.localScale.y : targetPlatform.transform.localScale.y / 2f + newPlatformScale.y / 2f;

		float overlap = Config.inst.NEW_PLATFORM_OVERLAP;
        Vector3 newPlatformPos = new Vector3(targetPlatformPosition.x, targetPlatformPosition.y + addY, targetPlatformPosition.z);
        Vector3 perfectPlatformPos = new Vector3(targetPlatformPosition.x, targetPlatformPosition.y + addY, targetPlatformPosition.z);

		// On the movement axis the platform starts half the animation area away from the target;
		// on the other axis it is offset by side times its size less the overlap fraction.
		// perfectPos copies that cross-axis offset but keeps the target's value on the movement
		// axis.
		if (newPlatformScript.direction != Platform.DIRECTION_VERTICAL) {
			newPlatformPos.x = targetPlatformPosition.x + animationArea / 2;
			newPlatformPos.z = targetPlatformPosition.z + newPlatformScript.side * (newPlatformScale.z - overlap * newPlatformScale.z);
			perfectPlatformPos.z = newPlatformPos.z;
		} else {
			newPlatformPos.z = targetPlatformPosition.z + animationArea / 2;
			newPlatformPos.x = targetPlatformPosition.x + newPlatformScript.side * (newPlatformScale.x - overlap * newPlatformScale.x);
			perfectPlatformPos.x = newPlatformPos.x;
		}

		newPlatform.transform.localPosition = newPlatformPos;
		newPlatform.transform.localScale = newPlatformScale;
		newPlatformScript.perfectPos = perfectPlatformPos;

		// Incremented before painting and adding, so this platform gets the next colour index.
		colorCounter++;
		paintPlatform(newPlatform);
		platforms.Add(newPlatform);
		targetPlatformScript.playAnimation();
		newPlatformScript.prepare();
	}

	public void spawnRuby() {
		getLastSpawnedPlatform().GetComponent<Platform>().spawnRuby();
	}

	/// <summary>
	/// Stops the moving platform and resolves the hit; returns true only on a full miss, when the
	/// platform falls off entirely.
	/// </summary>
	public bool freezeLastSpawned() {
		Vector3 targetPlatformPos = getLastFreezedPlatform().transform.localPosition;
		GameObject currentPlatform = getLastSpawnedPlatform();
		Platform currentPlatformScript = currentPlatform.GetComponent<Platform>();
		bool fullMiss = false;
		bool secondPlatformMiss = false;
		bool looseSound = false;

		currentPlatformScript.freezed = true;
		// Cancels any tween still driving the platform so the positions read and written below are
		// not overwritten.
		LeanTween.cancel(currentPlatform);
		Vector3 oldPosition = currentPlatform.transform.localPosition;
		Vector3 oldScale = currentPlatform.transform.localScale;
		Vector3 newPosition = oldPosition;
		Vector3 newScale = oldScale;
		float difference;
		Vector3 slicePosition = oldPosition;
		Vector3 sliceScale = oldScale;
		float minRotation = Config.inst.PLATFORM_PIECE_MIN_ROTATTION;
		float maxRotation = Config.inst.PLATFORM_PIECE_MAX_ROTATTION;
		float minForce = Config.inst.PLATFORM_PIECE_MIN_FORCE;
		float maxForce = Config.inst.PLATFORM_PIECE_MAX_FORCE;
		Vector3 torque = Vector3.zero;
		Vector3 downForce = Config.inst.PLATFORM_PIECE_Y_FORCE;
		Vector3 initialScale = initialPlatform.transform.localScale;
		Vector4 uvSliceFactors = new Vector4();
		Vector4 uvRestFactors = new Vector4();
		float perfectMatchScale = Config.inst.PERFECT_MATCH_SCALE;
		// Before the gain tutorial step is completed, each growth is twice as large.
		if(!Tutorial.inst.stepCompleted(Tutorial.STEP_GAIN)) {
			perfectMatchScale *= 2f;
		}

		// Horizontal platforms move along x, so the hit is judged by the x offset; the else branch
		// mirrors this on z.
		if(currentPlatformScript.direction == Platform.DIRECTION_HORISONTAL) {
			difference = oldPosition.x - targetPlatformPos.x;
			// perfect hit
			if (System.Math.Abs(difference) <= Config.inst.PERFECT_MOVE_SIZE) {
				secondPlatformMiss = true;
				Model.inst.perfectMatchesInARow++;
				// From the gain threshold on, each perfect hit grows whichever axis is further
				// below its initial size, capped at initial size. E.g. initial x 4, current 3,
				// scale 0.1: 3 + 0.4 = 3.4, and the 0.4 is split 0.05/0.05 of texture width on
				// both sides.
				if(Model.inst.perfectMatchesInARow >= Config.inst.PERFECT_MATCHES_TO_GAIN) {
					Vector3 oldScaleTmp = newScale;
					if(initialScale.x - newScale.x > initialScale.z - newScale.z) {
						newScale.x = Mathf.Min(initialScale.x, newScale.x + initialScale.x * perfectMatchScale);
						uvSliceFactors.x = (newScale.x - oldScaleTmp.x) / 2 / initialScale.x;
						uvSliceFactors.y = (newScale.x - oldScaleTmp.x) / 2 / initialScale.x;
					} else {
						newScale.z = Mathf.Min(initialScale.z, newScale.z + initialScale.z * perfectMatchScale);
						// Growth across the movement axis is one-sided: the platform shifts by
						// half the growth toward the side it sits on relative to the target, and
						// only that side's texture factor is extended.
						newPosition.z += System.Math.Sign(oldPosition.z - targetPlatformPos.z) * (newScale.z - oldScaleTmp.z) / 2;
						if(oldPosition.z > targetPlatformPos.z) {
							uvSliceFactors.z = (newScale.z - oldScaleTmp.z) / initialScale.z;
						} else {
							uvSliceFactors.w = (newScale.z - oldScaleTmp.z) / initialScale.z;
						}
					}
					// An actual growth speeds the tween further; if already at full size, the
					// duration is recomputed from the base value and the tower height instead.
					if(newScale != oldScale) {
						platformAnimationDuration = Mathf.Max(Config.inst.PLATFORM_ANIMATION_DURATION_MIN, platformAnimationDuration - Config.inst.DURATION_ACCELERATION_FROM_GAIN);
					} else {
						platformAnimationDuration = Mathf.Max(Config.inst.PLATFORM_ANIMATION_DURATION_MIN, Config.inst.PLATFORM_ANIMATION_DURATION - platforms.Count * Config.inst.PLATFORM_ANIMATION_DURATION_STEP);
					}
					// Start values for the platform's own grow animation, with x already snapped
					// to the target.
					currentPlatformScript.animationPositionFrom = new Vector3(targetPlatformPos.x, oldPosition.y, oldPosition.z);
					currentPlatformScript.animationScaleFrom = oldScale;
				}
				newPosition.x = targetPlatformPos.x;
			} else {
				// A miss recomputes the duration from the base minus one step per listed platform,
				// floored at the minimum.
				platformAnimationDuration = Mathf.Max(Config.inst.PLATFORM_ANIMATION_DURATION_MIN, Config.inst.PLATFORM_ANIMATION_DURATION - platforms.Count * Config.inst.PLATFORM_ANIMATION_DURATION_STEP);
				// The loss sound plays only if the broken streak was within
				// LOOSE_SOUND_MATCHES_TRIGGER of the gain threshold.
				if(Model.inst.perfectMatchesInARow >= Config.inst.PERFECT_MATCHES_TO_GAIN - Config.inst.LOOSE_SOUND_MATCHES_TRIGGER) {
					looseSound = true;
				}
				Model.inst.perfectMatchesInARow = 0;
				// The impulse pushes the cut piece outward on the side it overhangs and spins it
				// about z, with a random tumble about x.
				downForce.x = System.Math.Sign(difference) * Random.Range(minForce, maxForce);
				torque.z = -System.Math.Sign(difference) * Random.Range(minRotation, maxRotation);
				torque.x = ((Random.value > 0.5f) ? -1f : 1f) * Random.Range(minRotation, minRotation * 2);
				// The platform is cut only if more than PLATFORM_MIN_SIZE would remain; otherwise
				// it is a full miss.
				if(oldScale.x - System.Math.Abs(difference) > Config.inst.PLATFORM_MIN_SIZE) {
					// Keeps the overlapping part. E.g. width 4 at x 1 over a target at 0:
					// difference 1, new width 3 centred at 0.5, and the piece of width 1 at 0.5 +
					// (1.5 + 0.5 + 0.01) = 2.51.
					newPosition.x = oldPosition.x - difference / 2f;
					newScale.x = oldScale.x - System.Math.Abs(difference);

					// The extra 0.01 leaves a small gap so the piece does not start touching the
					// trimmed platform.
					slicePosition.x = newPosition.x + System.Math.Sign(difference) * (newScale.x / 2f + System.Math.Abs(difference) / 2f + 0.01f);
					sliceScale.x = System.Math.Abs(difference);
					// A negative factor trims that side's texture by the cut's share of the
					// initial width; the overhanging side decides which factor is used, e.g. a
					// difference of 1 on width 4 gives −0.25.
					if(difference > 0) {
						uvSliceFactors.y = -System.Math.Abs(difference) / initialScale.x;
						uvRestFactors.x = -(1 + uvSliceFactors.y);
					} else {
						uvSliceFactors.x = -System.Math.Abs(difference) / initialScale.x;
						uvRestFactors.y = -(1 + uvSliceFactors.x);
					}
				} else {
					fullMiss = true;
				}
			}
		} else {
			// Same logic on z; here growth along z is symmetric and growth along x is one-sided,
			// the mirror of the horizontal case.
			difference = oldPosition.z - targetPlatformPos.z;
			// perfect hit
			if (System.Math.Abs(difference) <= Config.inst.PERFECT_MOVE_SIZE) {
				secondPlatformMiss = true;
				Model.inst.perfectMatchesInARow++;
				if(Model.inst.perfectMatchesInARow >= Config.inst.PERFECT_MATCHES_TO_GAIN) {
					Vector3 oldScaleTmp = newScale;
					if(initialScale.x - newScale.x > initialScale.z - newScale.z) {
						newScale.x = Mathf.Min(initialScale.x, newScale.x + initialScale.x * perfectMatchScale);
						newPosition.x += System.Math.Sign(oldPosition.x - targetPlatformPos.x) * (newScale.x - oldScaleTmp.x) / 2;
						if(oldPosition.x > targetPlatformPos.x) {
							uvSliceFactors.y = (newScale.x - oldScaleTmp.x) / initialScale.x;
						} else {
							uvSliceFactors.x = (newScale.x - oldScaleTmp.x) / initialScale.x;
						}
					} else {
						newScale.z = Mathf.Min(initialScale.z, newScale.z + initialScale.z * perfectMatchScale);
						uvSliceFactors.z = (newScale.z - oldScaleTmp.z) / 2 / initialScale.z;
						uvSliceFactors.w = (newScale.z - oldScaleTmp.z) / 2 / initialScale.z;
					}
					if(newScale != oldScale) {
						platformAnimationDuration = Mathf.Max(Config.inst.PLATFORM_ANIMATION_DURATION_MIN, platformAnimationDuration - Config.inst.DURATION_ACCELERATION_FROM_GAIN);
					} else {
						platformAnimationDuration = Mathf.Max(Config.inst.PLATFORM_ANIMATION_DURATION_MIN, Config.inst.PLATFORM_ANIMATION_DURATION - platforms.Count * Config.inst.PLATFORM_ANIMATION_DURATION_STEP);
					}
					currentPlatformScript.animationPositionFrom = new Vector3(oldPosition.x, oldPosition.y, targetPlatformPos.z);
					currentPlatformScript.animationScaleFrom = oldScale;
				}
				newPosition.z = targetPlatformPos.z;
			} else {
				platformAnimationDuration = Mathf.Max(Config.inst.PLATFORM_ANIMATION_DURATION_MIN, Config.inst.PLATFORM_ANIMATION_DURATION - platforms.Count * Config.inst.PLATFORM_ANIMATION_DURATION_STEP);
				if(Model.inst.perfectMatchesInARow >= Config.inst.PERFECT_MATCHES_TO_GAIN - Config.inst.LOOSE_SOUND_MATCHES_TRIGGER) {
					looseSound = true;
				}
				Model.inst.perfectMatchesInARow = 0;
				// Torque axes are swapped relative to the horizontal case so the piece still rolls
				// away from the tower.
				downForce.z = System.Math.Sign(difference) * Random.Range(minForce, maxForce);
				torque.x = System.Math.Sign(difference) * Random.Range(minRotation, maxRotation);
				torque.z = ((Random.value > 0.5f) ? -1f : 1f) * Random.Range(minRotation, minRotation * 2);
				if(oldScale.z - System.Math.Abs(difference) > Config.inst.PLATFORM_MIN_SIZE) {
					newPosition.z = oldPosition.z - difference / 2f;
					newScale.z = oldScale.z - System.Math.Abs(difference);

					slicePosition.z = newPosition.z + System.Math.Sign(difference) * (newScale.z / 2f + System.Math.Abs(difference) / 2f + 0.01f);
					sliceScale.z = System.Math.Abs(difference);
					if(difference > 0) {
						uvSliceFactors.z = -System.Math.Abs(difference) / initialScale.z;
						uvRestFactors.w = -(1 + uvSliceFactors.z);
					} else {
						uvSliceFactors.w = -System.Math.Abs(difference) / initialScale.z;
						uvRestFactors.z = -(1 + uvSliceFactors.w);
					}
				} else {
					fullMiss = true;
				}
			}
		}

		GameObject createdPiece = null;
		if(!fullMiss) {
			// A regular cut: a pooled piece with the cut-off size and texture slice is placed
			// where the overhang was.
			if(!secondPlatformMiss) {
				GameObject platformPiece = ObjectsPool.inst.getObject(POOL_KEY_PLATFORM_PIECE);
				// Pools reuse objects, so the check keeps each piece in the list only once.
				if(!platformPieces.Contains(platformPiece)) {
					platformPieces.Add(platformPiece);
				}
				PlatformPiece platformPieceScript = platformPiece.GetComponent<PlatformPiece>();
				platformPieceScript.prepare();
				platformPieceScript.cloneTexture(currentPlatformScript);
				platformPieceScript.sliceRestOfTexture(uvSliceFactors.x, uvSliceFactors.y, uvSliceFactors.z, uvSliceFactors.w);
				createdPiece = platformPiece;
				createdPiece.transform.SetParent(currentPlatform.transform.parent, false);
				createdPiece.GetComponent<Renderer>().sharedMaterial = currentPlatform.GetComponent<Renderer>().sharedMaterial;
				createdPiece.transform.localPosition = slicePosition;
				createdPiece.transform.localScale = sliceScale;
				SoundManager.inst.playSimpleMatch();
				if(looseSound) {
					SoundManager.inst.play(SoundManager.CHOP_LOOSE);
				}
			} else {
				Model.inst.perfectMatches++;
                // Sound uses the zero-based streak and the animation uses the streak itself.
                int perfectMatchesInARow = Model.inst.perfectMatchesInARow - 1;
                int perfectAnimationStrength = Model.inst.perfectMatchesInARow;
                // At full size past the threshold the streak no longer changes the effect, so a
                // shift of 0 to 2 is chosen that always differs from the previous one, since 1 or
                // 2 is added mod 3. Sound becomes threshold + shift and strength 2 to 4.
                if(oldScale == GameManager.inst.initialPlatform.transform.localScale && Model.inst.score >= Config.inst.PERFECT_MATCHES_TO_GAIN) {
                    int strengthShift = (lastPerfectSoundStrengthShift + Random.Range(1, 3)) % 3;
                    lastPerfectSoundStrengthShift = strengthShift;
                    perfectMatchesInARow = Config.inst.PERFECT_MATCHES_TO_GAIN + strengthShift;
                    perfectAnimationStrength = strengthShift + 2;
                }
                // Per-axis ratio of current size to initial size, used to size the effects to the
                // platform.
                Vector3 effectScale = new Vector3(currentPlatform.transform.localScale.x / initialScale.x, currentPlatform.transform.localScale.y / initialScale.y, currentPlatform.transform.localScale.z / initialScale.z);
                // A plain perfect effect plays below the gain threshold or when nothing grew;
                // otherwise gain counters rise and a gain effect plus two perfect effects play,
                // the second smaller and delayed.
                if(Model.inst.perfectMatchesInARow < Config.inst.PERFECT_MATCHES_TO_GAIN || newScale == oldScale) {
					SoundManager.inst.playPerfectMatch(perfectMatchesInARow);
					playPerfectEffect(currentPlatform, newPosition, perfectAnimationStrength, effectScale, newScale);
				} else {
					Model.inst.platformGainsOnRound++;
                    Model.inst.platformGains++;
					GameObject gainEffect = ObjectsPool.inst.getObject(POOL_KEY_GAIN_EFFECT);
					gainEffect.transform.SetParent(currentPlatform.transform, false);
					gainEffect.GetComponent<GainEffect>().play(effectScale);
					playPerfectEffect(currentPlatform, newPosition, 6, effectScale, newScale); //base effect
					playPerfectEffect(currentPlatform, newPosition, 4, effectScale * 0.8f, newScale, 0.13f); //quad effect
					SoundManager.inst.playPerfectMatch(perfectMatchesInARow);
				}
			}
			// Applies the final placement and the texture slice; factors are negative where
			// trimmed and positive where grown.
			currentPlatform.transform.localPosition = newPosition;
			currentPlatform.transform.localScale = newScale;
			currentPlatformScript.sliceTexture(uvSliceFactors.x, uvSliceFactors.y, uvSliceFactors.z, uvSliceFactors.w);
			GameManager.inst.checkTutorOnFreeze(secondPlatformMiss, oldScale == GameManager.inst.initialPlatform.transform.localScale);
		} else {
			currentPlatformScript.hideRuby();
			// On a full miss the platform itself becomes the falling object; removing it from the
			// list makes the last frozen platform the target again.
			createdPiece = currentPlatform;
			missedPlatform = currentPlatform;
			platforms.Remove(currentPlatform);
			createdPiece.GetComponent<Rigidbody>().useGravity = true;
			createdPiece.GetComponent<Rigidbody>().isKinematic = false;
		}

		// Null after a perfect hit, so no impulse is applied then.
		if(createdPiece) {
			createdPiece.GetComponent<Rigidbody>().AddRelativeForce(downForce, ForceMode.Impulse);
			createdPiece.GetComponent<Rigidbody>().AddRelativeTorque(torque, ForceMode.Impulse);
		}

		return fullMiss;
	}

	/// <summary>
	/// Places a pooled perfect effect at the platform's final position in the container's space;
	/// init runs before it is moved and played.
	/// </summary>
	private void playPerfectEffect(GameObject targetPlatform, Vector3 newPosition, int perfectAnimationStrength, Vector3 effectScale, Vector3 newScale, float delay = 0) {
		GameObject perfectEffect = ObjectsPool.inst.getObject(POOL_KEY_PERFECT_EFFECT);
		IPerfectEffect perfectEffectScript = perfectEffect.GetComponent<IPerfectEffect>();
		perfectEffectScript.init();
		perfectEffect.transform.SetParent(targetPlatform.transform.parent, false);
		perfectEffect.transform.localPosition = newPosition;
		perfectEffectScript.play(perfectAnimationStrength, effectScale, newScale, delay);
	}

	/// <summary>
	/// Sets the new platform's axis and side. Runs keep the previous axis and side until
	/// stepsInDerictionLeft reaches 0, and only then does a new run start by the current pattern.
	/// </summary>
	public void manageSpawnDirection(ref Platform platformScript, ref Platform lastPlatformScript) {
		// Until the start tutorial step is done, every platform moves vertically from the positive
		// side.
		if(!Tutorial.inst.stepCompleted(Tutorial.STEP_START)) {
			platformScript.direction = Platform.DIRECTION_VERTICAL;
			platformScript.side = Platform.SIDE_POSITIVE;
		} else if(Model.inst.stepsInDerictionLeft == 0) {
			switch(Model.inst.currentPattern) {
				case SpawnPattern.SPIRAL_FREE:
				case SpawnPattern.SPIRAL_SMALL:
				if(Model.inst.currentPattern == SpawnPattern.SPIRAL_FREE) {
					Model.inst.stepsInDerictionLeft = getGaussianRandom(3, 5);
				} else if(Model.inst.currentPattern == SpawnPattern.SPIRAL_SMALL) {
					Model.inst.stepsInDerictionLeft = 3;
				}
				// Spirals alternate the axis, flipping the side only on a vertical-to-horizontal
				// turn, so the tower turns around a square; SPIRAL_SMALL runs are always 3 long.
				if(lastPlatformScript.direction == Platform.DIRECTION_HORISONTAL) {
					platformScript.direction = Platform.DIRECTION_VERTICAL;
					platformScript.side = lastPlatformScript.side;
				} else {
					platformScript.direction = Platform.DIRECTION_HORISONTAL;
					platformScript.side = lastPlatformScript.side == Platform.SIDE_NEGATIVE ? Platform.SIDE_POSITIVE : Platform.SIDE_NEGATIVE;
				}
				break;
				case SpawnPattern.RANDOM:
				// Alternates the axis with a random side; run length comes from
				// getGaussianRandom(2, 6).
				Model.inst.stepsInDerictionLeft = getGaussianRandom(2, 6);
				platformScript.direction = (lastPlatformScript.direction == Platform.DIRECTION_HORISONTAL) ? Platform.DIRECTION_VERTICAL : Platform.DIRECTION_HORISONTAL;
				platformScript.side = (Random.value > 0.5f) ? Platform.SIDE_POSITIVE : Platform.SIDE_NEGATIVE;
				break;
				case SpawnPattern.STAIR_BACK:
				// Integer Random.Range excludes its maximum, so runs are 1 to 4 long, always on
				// the positive side.
				Model.inst.stepsInDerictionLeft = Random.Range(1, 5);
				platformScript.direction = (lastPlatformScript.direction == Platform.DIRECTION_HORISONTAL) ? Platform.DIRECTION_VERTICAL : Platform.DIRECTION_HORISONTAL;
				platformScript.side = Platform.SIDE_POSITIVE;
				break;
			}
		} else {
			Model.inst.stepsInDerictionLeft--;
			platformScript.direction = lastPlatformScript.direction;
			platformScript.side = lastPlatformScript.side;
		}
	}

	public void checkAndConsumeRuby() {
		getLastFreezedPlatform().GetComponent<Platform>().checkAndConsumeRuby();
	}

	/// <summary>
	/// Returns every spawned, missed and cut-off object to its initial state and leaves only
	/// initialPlatform in the list.
	/// </summary>
	public void reset() {
		// Starts at 1 because index 0 is initialPlatform, which is kept, not reset.
		for (int x = 1; x < platforms.Count; x++) {
		    platforms[x].GetComponent<Platform>().reset();
		}
		if(missedPlatform) {
			missedPlatform.GetComponent<Platform>().reset();
			missedPlatform = null;
		}
		platforms.Clear();
		platforms.Add(initialPlatform);
		for(int x = 0; x < platformPieces.Count; x++) {
			platformPieces[x].GetComponent<PlatformPiece>().reset();
		}
		// Restores the base duration; the next spawnPlatform shortens it by one step.
		platformAnimationDuration = Config.inst.PLATFORM_ANIMATION_DURATION;
	}

	Vector3 calculateProjection(float angle, Vector3 point) {
		Vector3 projection = new Vector3();
		projection.y = (
			(1 / Mathf.Tan(angle)) * point.y + point.z)
			/ (Mathf.Tan(angle) + 1 / Mathf.Tan(angle)
			);
		projection.z = (
			(point.y + Mathf.Tan(angle) * point.z)
			/ (Mathf.Tan(angle) + 1 / Mathf.Tan(angle))
			);
		return projection;
	}

    /// <summary>
    /// With initialPainting a random starting index is drawn; with notRed it comes from 0–27 or 35
    /// up to COLORS_COUNT − 1, each half of the time. Otherwise the current counter is used.
    /// </summary>
    public void paintPlatform (GameObject platform, bool initialPainting = false, bool notRed = false) {
		if(initialPainting) {
			if(!notRed) {
				colorCounter = Random.Range(0, Config.inst.COLORS_COUNT);
			} else {
				colorCounter = (Random.value > 0.5f) ? Random.Range(0, 28) : Random.Range(35, Config.inst.COLORS_COUNT);
			}
		}
		platform.GetComponent<Platform>().paintUV(colorCounter);
	}

	/// <summary>
	/// Box–Muller draw scaled so the range equals three standard deviations, folded to its absolute
	/// value and added to min. E.g. (3, 5): a normal of 1.2 gives 0.8, floor 0, result 3; a normal
	/// of 4.0 gives 2.67, result 5.
	/// </summary>
	int getGaussianRandom (int min, int max) {
		if(randd == null) {
		    randd = new System.Random();
		}
		double u1 = randd.NextDouble(); //these are uniform(0,1) random doubles
		double u2 = randd.NextDouble();
		double randStdNormal = System.Math.Sqrt(-2.0 * System.Math.Log(u1)) * System.Math.Sin(2 * (double)Mathf.PI * u2); //random normal(0,1)
		randStdNormal = ((max - min) * randStdNormal / 3);

		int randNormal = min + System.Convert.ToInt32(System.Math.Floor(System.Math.Abs(randStdNormal)));  //random normal(mean,stdDev^2)
		// Results above max wrap through % (max + 1) and are raised back to min: 7 % 6 = 1 becomes
		// 3.
		return System.Math.Max(min, randNormal % (max + 1));
	}

	/// <summary>
	/// Scans from the top for frozen platforms, skipping deep of them; deep 1 gives the second
	/// frozen from the top. Returns null if too few are frozen.
	/// </summary>
	public GameObject getLastFreezedPlatform(int deep = 0) {
		GameObject platform = null;
		for(int x = platforms.Count - 1;x >= 0;x--) {
			if(platforms[x].GetComponent<Platform>().freezed) {
				if(deep == 0) {
					platform = platforms[x];
					break;
				}
				deep--;
			}
		}
		return platform;
	}

	/// <summary>
	/// Topmost platform that is still moving; null if all are frozen.
	/// </summary>
	public GameObject getLastSpawnedPlatform() {
		GameObject platform = null;
		for(int x = platforms.Count - 1;x >= 0;x--) {
			if(!platforms[x].GetComponent<Platform>().freezed) {
				platform = platforms[x];
				break;
			}
		}
		return platform;
	}

	/// <summary>
	/// Sets the material on every listed platform, including initialPlatform, whose material
	/// spawnPlatform copies to later spawns.
	/// </summary>
	public void changeSkin(Material platformShopMaterial) {
		for(int x = 0;x < platforms.Count;x++) {
			MeshRenderer meshRenderer = platforms[x].GetComponent<UnityEngine.MeshRenderer>();
			meshRenderer.sharedMaterial = platformShopMaterial;
		}
	}

	public void hideContainer() {
		platformsContainer.SetActive(false);
	}

	public void showContainer() {
		platformsContainer.SetActive(true);
	}
}
