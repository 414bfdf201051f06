using UnityEngine;

/// <summary>
/// Traffic car that drives along targetNodes at a constant speed and turns toward each next node.
/// While warningLights is set, its lights blink.
/// </summary>
public class XCarNPC : MonoBehaviour {

	[HideInInspector]
	public bool isAvailable;

	[HideInInspector]
	public bool isStopped;

	// npc type
	// can only has one bigcar, but can has multiple all others
	// limited available xcar npc count will forbid too many others from generating
	public NPCType npcType;

	public Vector3 offsetY;

	// path points
	public Transform[] targetNodes;

	// target point index
	private int currentTargetNode;
	
	// target nodes length
	private int targetCount;

	// time interpolator
	private Interpolator gameTime = null;

	// start position
	private Vector3 startPos;

	// target position
	private Vector3 endPos;

	// total distance between 2 nodes
	private float totalDis;

	// moving ratio
	private float ratio;

	// target rotation
	private Quaternion targetQuaternion;

	// front lights of npc cars
	public Transform lightFront;

	// tail lights of npc cars
	public Transform lightRear;

	// flag to show warning light
	public bool warningLights;
	
	// half of this time light of xcar npc will switch light
	private float timeDelta = 0.2f;

	// flag of current active state of lights
	private bool lightActive = true;

	void Awake()
	{
		if (gameTime == null) {
			// This is a placeholder duration. SetBornNode re-inits the interpolator with the
			// node's timeSection before the car moves.
			gameTime = Interpolator.CREATE (Interpolator.EaseType.Linear, 0f, 1f, 0.0001f);
		}
		lightFront = transform.FindChild ("npccarFrontLight");
		lightRear = transform.FindChild ("npccarTailLight");
		GameHelper.SetActive (lightFront, lightActive);
		GameHelper.SetActive (lightRear, lightActive);
	}
	
	/// <summary>
	/// A non-empty path must have at least two nodes, because index 1 is read at once. An empty
	/// path leaves the car idle in Update.
	/// </summary>
	public void SetBornNode(XNodeNPC nodeNPC, Transform[] targetNodes)
	{
		this.targetNodes = targetNodes;
		
		// set default index to 1
		currentTargetNode = 1;
		
		// mark target count
		targetCount = targetNodes.Length;
		
		if (targetCount > 0) {
			
			// start position
			startPos = targetNodes[0].position + offsetY;
			
			// next position
			endPos = targetNodes[currentTargetNode].position + offsetY;
			
			// total distance between 2 node
			totalDis = Vector3.Distance(startPos, endPos);
			
			// initial rigdbody position
			transform.position = startPos;
			
			// initial rigidbody rotation
			transform.rotation = targetQuaternion = Quaternion.LookRotation(endPos - startPos);
			
			// temp shit for dual cam!
			rigidbody.drag = 0;
			rigidbody.angularDrag = 0;
			rigidbody.position = transform.position;
			rigidbody.rotation = transform.rotation;
			rigidbody.velocity = transform.forward;
			rigidbody.angularVelocity = Vector3.zero;
			// end
			
		}
		
		if (gameTime == null) {
			gameTime = Interpolator.CREATE (Interpolator.EaseType.Linear, 0f, 1f, 0.0001f);
		}
		
		// default time section to 10 seconds
		// means this route end in 10 seconds
		gameTime.Init(0f, 1f, nodeNPC.timeSection);
		
		// default stop flag to false
		isStopped = false;
	}

	/// <summary>
	/// The weight gameTime.Get() climbs from 0 to 1 over timeSection seconds and restarts at every
	/// node. So each turn finishes within that time, e.g. 10 s by default.
	/// </summary>
	void Update ()
	{
		// show warning light
		if (warningLights) {
			
			timeDelta -= Time.deltaTime;
			
			if (timeDelta < 0) {
				
				// The lights toggle every 0.2 s, so one on/off blink takes 0.4 s.
				timeDelta = 0.2f;
				
				GameHelper.SetActive(lightFront, lightActive);
				GameHelper.SetActive(lightRear, lightActive);
				
				// The state just applied is flipped, so the next toggle shows the opposite.
				lightActive = !lightActive;
			}
			
		} else {
			
			// Without a warning the lights are forced on every frame, which ends any blink state
			// left over.
			GameHelper.SetActive(lightFront, true);
			GameHelper.SetActive(lightRear, true);
		}
		
		// return and remain idle
		if (targetCount <= 0 || isStopped || !GameScene.isGameStarted) return;
		
		// add time delta
		gameTime.Update (Time.deltaTime);
		
		// interpolate rotation
		transform.rotation = Quaternion.Lerp (transform.rotation, targetQuaternion, gameTime.Get());
		
		// set velocity to current route direction with constant speed
		rigidbody.velocity = transform.forward * 3f;
		
		// calculate ratio of distance from first node to second node
		ratio = Mathf.InverseLerp(0, totalDis, Vector3.Distance(transform.position, startPos));
		
		// The car advances only after covering the straight distance from startPos. At the last
		// node it stops advancing and keeps driving straight ahead. Because the index stays below
		// targetCount, the modulo below never wraps it to 0.
		if(ratio >= 1f && currentTargetNode < targetNodes.Length - 1)
		{
			// roll loop
			currentTargetNode = ++currentTargetNode % targetCount;
			
			// change next position
			endPos = targetNodes[currentTargetNode].position + offsetY;
			
			// change start position
			startPos = transform.position;
			
			// change distance
			totalDis = Vector3.Distance(startPos, endPos);
			
			// change target rotation
			targetQuaternion = Quaternion.LookRotation(endPos - startPos);
			
			// reset to begin
			gameTime.SetToBeginning();
		}
	}
}
