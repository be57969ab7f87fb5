/*
 * Takes a platform's texture coordinates, trims them to a strip, falls under physics and
 * deactivates itself three seconds after prepare. Its uv2 edits touch the same vertices, 20-23 and
 * 12-15, as Platform's slicing. sliceRestOfTexture turns the cut given to a platform into the
 * matching strip for this piece.
 */
using UnityEngine;

public class PlatformPiece:MonoBehaviour{

	[System.NonSerialized]
	public MeshFilter meshFilter;

	private Rigidbody rigidBody;

	private Vector2[] initialUv2;

	private void Awake(){
		if (meshFilter == null){
			init();
		}
	}

	public void init(){
		if (meshFilter == null){
			meshFilter = GetComponent<MeshFilter>();
			initialUv2 = meshFilter.mesh.uv2;
			rigidBody = GetComponent<Rigidbody>();
		}
	}

	public void prepare(){

		if (meshFilter == null){
			init();
		}
	
		rigidBody.isKinematic = false;
		gameObject.SetActive(true);

		// reset also cancels this pending call, so an early manual reset is not followed by a
		// second reset later.
		Invoke("reset", 3f);
	}

	public void sliceRestOfTexture(float left, float right, float up, float down){

		Vector2[] uv = meshFilter.mesh.uv2;
		float dx = initialUv2[21].x - initialUv2[20].x;
		float dy = initialUv2[21].y - initialUv2[22].y;
		// The current span is read from the mesh, so the result depends on the uv2 last cloned or
		// sliced into it.
		float currentDx = uv[21].x - uv[20].x;
		float currentDy = uv[21].y - uv[22].y;

		// inverting axis
		float t = left;
		// A cut on one side of the platform becomes a change on the opposite side here.
		left = right;
		right = t;

		t = up;
		up = down;
		down = t;
		
		// calculate offsets
		if (left != 0f){
			// Turns the amount into a shrink that leaves a strip as wide as the cut. At full width
			// (ratio 1), an amount of 0.3 gives -0.7, which moves the edge in by 0.7 of the width.
			left = -((currentDx/dx) - Mathf.Abs(left));
		}
		if (right != 0f){
			right = -((currentDx/dx) - Mathf.Abs(right));
		}
		if (up != 0f){
			up = -((currentDy/dy) - Mathf.Abs(up));
		}
		if (down != 0f){
			down = -((currentDy/dy) - Mathf.Abs(down));
		}
		if (left != 0f){
			uv[20].x = Mathf.Clamp(uv[20].x - left*dx, initialUv2[20].x, initialUv2[21].x);
			uv[23].x = Mathf.Clamp(uv[23].x - left*dx, initialUv2[20].x, initialUv2[21].x);
		}
		if (right != 0f){
			uv[21].x = Mathf.Clamp(uv[21].x + right*dx, initialUv2[20].x, initialUv2[21].x);
			uv[22].x = Mathf.Clamp(uv[22].x + right*dx, initialUv2[20].x, initialUv2[21].x);
		}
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
		if (meshFilter == null){
			init();
		}
		meshFilter.mesh.uv = targetPlatfrom.meshFilter.mesh.uv;
		meshFilter.mesh.uv2 = targetPlatfrom.meshFilter.mesh.uv2;
	}

	public void reset(){
		this.gameObject.SetActive(false);
		CancelInvoke("reset");
		// Identity rotation and a kinematic body let the next prepare drop the piece again from a
		// level start.
		transform.localRotation = Quaternion.identity;
		rigidBody.isKinematic = true;
	}
}
