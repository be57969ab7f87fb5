/*
 * Drives one slab: it ping-pongs along X or Z unless frozen, paints its color from an atlas
 * through uv, trims its texture through uv2 and can carry a ruby. init saves the mesh's starting
 * uv and uv2. It runs from Awake or lazily from paintUV and cloneTexture, because these can be
 * called while the object is inactive and before Awake has run. reset cancels tweens, copies the
 * reference platform's transform and restores the saved coordinates.
 */
using UnityEngine;

public class Platform:MonoBehaviour{

	public const string DIRECTION_HORISONTAL = "horisontal";
	public const string DIRECTION_VERTICAL = "vertical";

	public const int SIDE_NEGATIVE = -1;
	public const int SIDE_POSITIVE = 1;
	
	public string direction = DIRECTION_VERTICAL;
	public int side = SIDE_POSITIVE;

	public bool freezed;

	[System.NonSerialized]
	public Vector3 perfectPos;

	[System.NonSerialized]
	public Vector3 animationPositionFrom = Vector3.zero;
	[System.NonSerialized]
	public Vector3 animationScaleFrom = Vector3.zero;

	[System.NonSerialized]
	public MeshFilter meshFilter;

	private Vector2[] initialUv;
	private Vector2[] initialUv2;

	private GameObject ruby;
	private GameObject rubyConsumptionEffect;
	
	private void Awake(){
		if (meshFilter == null){
			init();
		}
	}

	public void init(){
		if (meshFilter == null){
			meshFilter = GetComponent<MeshFilter>();
			initialUv = meshFilter.mesh.uv;
			initialUv2 = meshFilter.mesh.uv2;
		}
	}

	public void reset(){

		LeanTween.cancel(gameObject);
		
		this.gameObject.SetActive(false);
		freezed = false;		
		transform.localPosition = GameManager.inst.initialPlatform.transform.localPosition;
		transform.localScale = GameManager.inst.initialPlatform.transform.localScale;
		transform.localRotation = GameManager.inst.initialPlatform.transform.localRotation;
		GetComponent<Rigidbody>().useGravity = false;
		GetComponent<Rigidbody>().isKinematic = true;

		animationPositionFrom = Vector3.zero;
        animationScaleFrom = Vector3.zero;

		meshFilter.mesh.uv = initialUv;
		meshFilter.mesh.uv2 = initialUv2;

		hideRuby();
	}

	public void spawnRuby(){
		ruby = ObjectsPool.inst.getObject(PlatformsManager.POOL_KEY_RUBY);
		ruby.SetActive(true);
		// The ruby scales with the platform's height relative to the reference platform; half the
		// height gives half the size before RUBY_SIZE_COEFF is applied.
		ruby.transform.localScale = GameManager.inst.platformsManager.rubyInitialScale
										 * (transform.localScale.y / GameManager.inst.initialPlatform.transform.localScale.y)
										 * Config.inst.RUBY_SIZE_COEFF;
		ruby.transform.position = transform.position + new Vector3(0f, (transform.localScale.y / 2f + ruby.transform.localScale.y / 2f), 0f);
		// Parenting to the platform's parent keeps the ruby free of the platform's scale, so
		// Update must keep moving it onto the platform. The offset of half the platform's height
		// plus half the ruby's sets it on top.
		ruby.transform.SetParent(transform.parent, true);
	}

	private void Update() {
		// rotation
		if (ruby != null){
			ruby.transform.position = transform.position + new Vector3(0f, (transform.localScale.y / 2f + ruby.transform.localScale.y / 2f), 0f);
			ruby.transform.RotateAround(ruby.transform.position, transform.up, Time.deltaTime * 40f);
		}
	}

	public void checkAndConsumeRuby() {
		if (ruby != null && ruby.activeSelf) {
			var rubyConsumptionEffect = ObjectsPool.inst.getObject(PlatformsManager.POOL_KEY_RUBY_EFFECT);
			rubyConsumptionEffect.transform.SetParent(transform, false);
			rubyConsumptionEffect.transform.localScale = new Vector3(transform.localScale.y, transform.localScale.y, transform.localScale.y) * 1.5f;
			rubyConsumptionEffect.GetComponent<RubyConsumptionEffect>().play();
			SoundManager.inst.play(SoundManager.RUBY_CONSUMPTION, 1f);
			hideRuby();
		}
	}

	public void hideRuby() {
		if (ruby != null && ruby.activeSelf) {
			LeanTween.cancel(ruby);
			ruby.SetActive(false);
			ruby = null;
		}
	}

	public void prepare(){
		this.gameObject.SetActive(true);		
		if (!freezed){
			float coeff = Config.inst.currentAnimationArea;
			if (!Config.inst.FIXED_HEIGHT){
				if (transform.localScale.x > transform.localScale.z){
					// Narrows the swing range as the slab shrinks along its longer horizontal
					// axis. With an area of 10, a width ratio of 0.6 and a zoom rate of 0.5, coeff
					// = 10 - 10*0.4*0.5 = 8.
					coeff -= coeff * (1f - transform.localScale.x / GameManager.inst.initialPlatform.transform.localScale.x) * Config.inst.CAMERA_ZOOM_RATE;
				} else {
					coeff -= coeff * (1f - transform.localScale.z / GameManager.inst.initialPlatform.transform.localScale.z) * Config.inst.CAMERA_ZOOM_RATE;
				}
			}
			if (direction == DIRECTION_HORISONTAL){
				// Moves coeff units toward the negative side and back, endlessly because of the -1
				// loop count, at constant speed.
				LeanTween.moveLocalX(gameObject, transform.localPosition.x - coeff, GameManager.inst.platformsManager.platformAnimationDuration).setLoopPingPong(-1).setEase(LeanTweenType.linear);
			} else {
				LeanTween.moveLocalZ(gameObject, transform.localPosition.z - coeff, GameManager.inst.platformsManager.platformAnimationDuration).setLoopPingPong(-1).setEase(LeanTweenType.linear);
			}
		}
	}

	public void paintUV(int colorIndex){
		if (meshFilter == null){
			init();
		}
		int colomnsCount = Config.inst.COLUMNS_IN_COLORS_TEX;
		int colorCount = Config.inst.COLORS_COUNT;
		// allow overflow
        colorIndex = colorIndex % colorCount;
		// calc coordinates
        int x, y;
		float size = 1f/colomnsCount;
		y = colorIndex / colomnsCount;
		x = colorIndex % colomnsCount;
		// get uv
		Vector2[] uv = meshFilter.mesh.uv;
		for (int i = 0; i < uv.Length; i++){
			Vector2 v = uv[i];
			// Squeezes each 0..1 coordinate into the middle half of its atlas cell, which leaves a
			// margin to neighboring cells. With 4 columns, index 6 is column 2, row 1, size 0.25,
			// and x values of 0 and 1 map to 0.5625 and 0.6875.
			v.x *= size/2f;
			v.x += x * size + size/4;
			v.y *= size/2f;
			v.y += y * size + size/4;
			uv[i] = v;
		}
		meshFilter.mesh.uv = uv;
	}

	/// <summary>
	/// Moves the edges of two uv2 quads, 20-23 and 12-15, by fractions of the original width dx and
	/// height dy. Positive values widen toward that side and negative values narrow it. Results are
	/// clamped to the original rectangle.
	/// </summary>
	public void sliceTexture(float left, float right, float up, float down){
		Vector2[] uv = meshFilter.mesh.uv2;
        float dx = initialUv2[21].x - initialUv2[20].x;
		float dy = initialUv2[21].y - initialUv2[22].y;
		float error;
		// texture overload fix
		if (uv[20].x - left*dx < initialUv2[20].x){
			error = (initialUv2[20].x - (uv[20].x - left*dx));
			left -= error / dx;
			right += error / dx;
		}
		if (uv[21].x + right*dx > initialUv2[21].x){
			error = (uv[21].x + right*dx - initialUv2[21].x);
			left += error / dx;
			right -= error / dx;
		}
		if (uv[20].y + up*dy > initialUv2[20].y){
			error = (uv[20].y + up*dy - initialUv2[20].y);
			up -= error / dy;
			down += error / dy;
		}
		if (uv[23].y - down*dy < initialUv2[23].y){
			error = (initialUv2[23].y - (uv[23].y - down*dy));
			up += error / dy;
			down -= error / dy;
		}
		// x
		if (left != 0f){
			uv[20].x = Mathf.Clamp(uv[20].x - left*dx, initialUv2[20].x, initialUv2[21].x);
			uv[23].x = Mathf.Clamp(uv[23].x - left*dx, initialUv2[20].x, initialUv2[21].x);
		}
		if (right != 0f){
			uv[21].x = Mathf.Clamp(uv[21].x + right*dx, initialUv2[20].x, initialUv2[21].x);
			uv[22].x = Mathf.Clamp(uv[22].x + right*dx, initialUv2[20].x, initialUv2[21].x);
		}
		// y
		if (up != 0f){
			uv[20].y = Mathf.Clamp(uv[20].y + up*dy, initialUv2[23].y, initialUv2[20].y);
			uv[21].y = Mathf.Clamp(uv[21].y + up*dy, initialUv2[23].y, initialUv2[20].y);
		}
		if (down != 0f){
			uv[23].y = Mathf.Clamp(uv[23].y - down*dy, initialUv2[23].y, initialUv2[20].y);
			uv[22].y = Mathf.Clamp(uv[22].y - down*dy, initialUv2[23].y, initialUv2[20].y);
		}
		// x
		if (left != 0f){
			uv[12].x = Mathf.Clamp(uv[12].x - left*dx, initialUv2[12].x, initialUv2[13].x);
			uv[15].x = Mathf.Clamp(uv[15].x - left*dx, initialUv2[12].x, initialUv2[13].x);
		}
		if (right != 0f){
			uv[13].x = Mathf.Clamp(uv[13].x + right*dx, initialUv2[12].x, initialUv2[13].x);
			uv[14].x = Mathf.Clamp(uv[14].x + right*dx, initialUv2[12].x, initialUv2[13].x);
		}
		// y
		if (down != 0f){
			// This quad's rows run the other way, so down raises vertices 12 and 13, and up lowers
			// 15 and 14.
			uv[12].y = Mathf.Clamp(uv[12].y + down*dy, initialUv2[15].y, initialUv2[12].y);
			uv[13].y = Mathf.Clamp(uv[13].y + down*dy, initialUv2[15].y, initialUv2[12].y);
		}
		if (up != 0f){
			uv[15].y = Mathf.Clamp(uv[15].y - up*dy, initialUv2[15].y, initialUv2[12].y);
			uv[14].y = Mathf.Clamp(uv[14].y - up*dy, initialUv2[15].y, initialUv2[12].y);
		}

		meshFilter.mesh.uv2 = uv;
	}

	public void cloneTexture(Platform targetPlatfrom){
		// The target is initialized only together with this platform, so an uninitialized target
		// is otherwise read as it is.
		if (meshFilter == null){
			init();
			targetPlatfrom.init();
		}
		meshFilter.mesh.uv = targetPlatfrom.meshFilter.mesh.uv;
		meshFilter.mesh.uv2 = targetPlatfrom.meshFilter.mesh.uv2;
	}

	public void playAnimation(){
		// Jumps to the saved start, then springs back to the current position and scale with an
		// overshoot of 2.7, taking a quarter of the swing duration.
		if (animationPositionFrom != Vector3.zero){
			Vector3 targetPosition = transform.localPosition;
			transform.localPosition = animationPositionFrom;
			LeanTween.moveLocal(gameObject, targetPosition, GameManager.inst.platformsManager.platformAnimationDuration/4f).setEaseOutBack().setOvershoot(2.7f);

			Vector3 targetScale = transform.localScale;
			transform.localScale = animationScaleFrom;
			LeanTween.scale(gameObject, targetScale, GameManager.inst.platformsManager.platformAnimationDuration/4f).setEaseOutBack().setOvershoot(2.7f);
		}
	}
}
