using UnityEngine;

/// <summary>
/// Single shared camera that follows the player and keeps three view rectangles that other code
/// tests positions against.
/// </summary>
public class FollowingCamera : MonoBehaviour {
	static public FollowingCamera instance = null;

	public GameObject player;
	Transform 	target	 	= null;
	float		sizeTimer	= 0;

	public Vector3 offset;
	public bool follow_x;
	public bool follow_y;
	public bool follow_z;
	Camera cam;

	public Bounds camBound;
	public Bounds lodBound;
	public Bounds lod0Bound;
	
	void Awake(){
		//if the instance is null
		if (instance == null) {
			instance = this;
		}
		//if the instance is setup but not set to this, destroy this as there should 
		//only ever be one instance of FollowingCamera at a time
		else {
			Destroy (this.gameObject);
		}
	}
	
	void Start()
	{
		// Fetched before the bounds are built, since all three read its orthographic size. player
		// must already be assigned.
		cam				= GetComponent<Camera> ();
		OrthographicBounds ();
		OrthographicBoundsLOD ();
		OrthographicBoundsLOD0 ();
		target = player.transform;
		sizeTimer = Time.time;
	}
	
	void Update ()
	{
		// If the camera has a target to follow...
		if(target != null)
		{
			// If the target's position (including an offset) isn't the same as the camera's current position...
			if((target.position + offset) != transform.position)
			{
				// 'Move' the camera to the target's position by setting its position to that position.
				Vector3 newTarget = transform.position;
				// An axis that is not followed keeps the camera's own coordinate.
				if (follow_x == true)
					newTarget.x = target.position.x + offset.x;
				if (follow_y == true)
					newTarget.y = target.position.y + offset.y;
				if (follow_z == true)
					newTarget.z = target.position.z + offset.z;
				transform.position = newTarget;
			}
			// Refreshed every frame while there is a target. Without one, the bounds keep their
			// last values.
			OrthographicBounds ();
			OrthographicBoundsLOD ();
			OrthographicBoundsLOD0 ();
		}
	}

	/// <summary>
	/// Gets camera's position projected onto the 2D plane (z set to 0).
	/// </summary>
	public Vector3 GetPositionAt2D()
	{
		Vector3 vecRet	= transform.position;
			vecRet.z	= 0f;
		return vecRet;
	}

	public void OrthographicBounds()
	{
		float screenAspect	= (float)Screen.width / (float)Screen.height;
		float cameraHeight	= cam.orthographicSize * 2f;
		// Width is height times aspect, so size 5 on 16:9 gives 10 by about 17.8. Depth is zero,
		// so only x and y matter.
		camBound			= new Bounds (cam.transform.position, new Vector3 (cameraHeight * screenAspect, cameraHeight, 0f));
	}

	public bool IsInsideOfCamera2D(Vector3 pos){
		// Points exactly on an edge count as inside.
		if (pos.x > camBound.max.x || pos.x < camBound.min.x || pos.y > camBound.max.y || pos.y < camBound.min.y)
			return false;
		else
			return true;
	}

	public void OrthographicBoundsLOD()
	{
		float screenAspect	= (float)Screen.width / (float)Screen.height;
		float cameraHeight	= cam.orthographicSize * 2f * Values.instance.LodDistance;
		lodBound			= new Bounds (cam.transform.position, new Vector3 (cameraHeight * screenAspect, cameraHeight, 0f));
	}
	
	public bool IsInsideOfLOD(Vector3 pos){
		if (pos.x > lodBound.max.x || pos.x < lodBound.min.x || pos.y > lodBound.max.y || pos.y < lodBound.min.y)
			return false;
		else
			return true;
	}

	public void OrthographicBoundsLOD0()
	{
		float screenAspect	= (float)Screen.width / (float)Screen.height;
		// This box is 1.3 times the LOD box. With size 5 and LodDistance 2 it is 26 high against
		// 20.
		float cameraHeight	= cam.orthographicSize * 2f * Values.instance.LodDistance * 1.3f;
		lod0Bound			= new Bounds (cam.transform.position, new Vector3 (cameraHeight * screenAspect, cameraHeight, 0f));
	}
	
	public bool IsInsideOfLOD0(Vector3 pos){
		if (pos.x > lod0Bound.max.x || pos.x < lod0Bound.min.x || pos.y > lod0Bound.max.y || pos.y < lod0Bound.min.y)
			return false;
		else
			return true;
	}

	void TweenSize(float start, float end, float t){
		cam.orthographicSize = Mathf.Lerp (start, end, t);
		sizeTimer = Time.time;
	}

	/// <summary>
	/// Add following option for multiplayer
	/// </summary>
	/// <param name="player">Player.</param>
	public void SetTarget(GameObject player){
		this.target = player.transform;
		this.player = player;
	}
}
