/*
 * Spawn point that places a pooled NPC car on its own path of nodes and takes it back. GenerateNPC
 * takes a car from NPCManager and passes it this node and nodePath through SetBornNode. RecycleNPC
 * hides that car and marks it available. Check forgets the car once it is gone or already
 * available. WarningXCar switches the blinking lights that XCarNPC.Update runs. AddPathNode and
 * FixNode build the path: they append nodes, thin out crowded or collinear ones, keep at most ten,
 * drop them onto the road layer and aim each node at the next.
 */
using UnityEngine;

public class XNodeNPC : MonoBehaviour {

	public Transform[] nodePath;
	
	public bool npcGenerated;
	
	public XCarNPC carNPC;
	
	/// <summary>
	/// SetBornNode passes this to the car's interpolator, which drives the car's rotation toward
	/// each new segment's heading and restarts at every node.
	/// </summary>
	public float timeSection = 10;
	
	public void GenerateNPC()
	{
		// Any exception is only logged, so npcGenerated stays false and the node stays free. A
		// null result, meaning the pool had no car, also leaves it free.
		try{
			XCarNPC xcarNPC = NPCManager.Instance.GetAvailableInstance();
			if(xcarNPC != null)
			{
				xcarNPC.SetBornNode(this, nodePath);
				carNPC = xcarNPC;
				npcGenerated = true;
			}
		}catch(System.Exception e){
			Debug.Log(e.StackTrace);
		}
		
	}
	
	public void RecycleNPC()
	{
		if (npcGenerated) {
			if (carNPC != null) {
				// The car is hidden and flagged available rather than destroyed, so the pool can
				// hand it out again.
				GameHelper.SetActive(carNPC, false);
				carNPC.isAvailable = true;
			}
			carNPC = null;
			npcGenerated = false;		
		}
	}

	public void Check(){

		if (npcGenerated) {
			
			// Lets the car go when it was destroyed or returned to the pool elsewhere.
			if (carNPC == null || carNPC.isAvailable) {
				
				carNPC = null;
				npcGenerated = false;		
			}
		}
	}
	
	/// <summary>
	/// XCarNPC.Update makes the lights blink every 0.2 seconds while this flag is on and keeps them
	/// lit while it is off.
	/// </summary>
	public void WarningXCar(bool showWarning){
		
		if (carNPC == null) {
			return;
		}
		
		carNPC.warningLights = showWarning;
	}
	
	public GameObject AddPathNode(Vector3 pos){
		
		// The new node gets the old length as its index and name, so with three nodes it becomes
		// "node3" at index 3.
		int count = nodePath == null ? 0 : nodePath.Length;
		
		if (nodePath == null) {
			nodePath = new Transform[1];
		}else{
			System.Array.Resize<Transform>(ref nodePath, count + 1);
		}
		
		GameObject node = GameHelper.CreateEmptyGameObject (this.transform, "node" + count);
		
		// Raised one unit above pos; FixNode later drops it onto the road.
		node.transform.position = pos + Vector3.up;
		
		node.layer = Var.LAYER_Default;
		
		nodePath [count] = node.transform;
		
		return node;
		
	}
	
	/// <summary>
	/// The loop runs from the second node to the one before last, so the first and last nodes are
	/// never thinned, and distances are measured from the last kept interior node.
	/// </summary>
	public void FixNode(){

		bool recorded = false;
		
		// last point position
		Vector3 lp = Vector3.zero;
		
		// removing points with distance < 11
		
		for (int i=1; i<nodePath.Length - 1; ++i) {
			
			if(nodePath[i] == null) continue;
			
			if(!recorded){
				recorded = true;
				lp = nodePath[i].position;
				continue;
			}
			
			float dis = Vector3.Distance(nodePath[i].position, lp);
			
			// A node closer than 11 units to the last kept node is destroyed.
			if(dis < 11){
				
				DestroyImmediate(nodePath[i].gameObject);
				
				nodePath[i] = null;
				
			}else{
				
				// start to check angle and d-value
				int sp = i + 1;
				
				// move to valid next point
				while(sp < nodePath.Length){
					if(nodePath[sp] != null){
						break;
					}else{
						++sp;
					}
				}
				// valid next point not found
				// this should have weed out
				if(sp < nodePath.Length){
					
					// The angle at node i between the next live node and the last kept node is
					// near 180 when the three lie on a line. Example: kept (0,0,0), i (15,0,0),
					// next (30,0,0) give 180 degrees and a span of 30, so i is removed.
					float angle = Vector3.Angle(nodePath[sp].position - nodePath[i].position, lp - nodePath[i].position);
					
					dis = Vector3.Distance(nodePath[sp].position, lp);

					if(angle > 178 && dis < 40){
												
						DestroyImmediate(nodePath[i].gameObject);
						
						nodePath[i] = null;
						
						continue;
						
					}
				}
				
				// Only a node that stays becomes the reference point for the next distance check.
				lp = nodePath[i].position;
			}
		}
		
		// re-arrange array of nodePath
		
		int newCount = 0;
		
		// Packs the surviving nodes to the front, renames them node0 upward and destroys any
		// beyond the tenth.
		for (int i=0; i<nodePath.Length; ++i) {
			
			if(nodePath[i] == null) continue;
			
			// branches full!
			if(newCount >= 10){
				
				DestroyImmediate(nodePath[i].gameObject);
				
				nodePath[i] = null;
				
			}else{
				nodePath[i].name = "node"+newCount;
				
				nodePath[newCount ++] = nodePath[i];
			}
		}
		
		if (newCount != nodePath.Length) {
			
			System.Array.Resize<Transform>(ref nodePath, newCount);
			
		}
		
		// finally set position of node to road position
		
		for(int i=0; i<nodePath.Length; ++i){
			
			RaycastHit rayInfo;
			
			LayerMask layMask = 1 << Var.LAYER_Road;
			
			// The ray starts 100 units above the node and hits only the road layer; a node with no
			// road below keeps its position.
			if(Physics.Raycast(nodePath[i].position + Vector3.up * 100f, Vector3.down, out rayInfo, 30000f, layMask)){
				
				nodePath[i].position = rayInfo.point;
				
			}
			
		}
		
		// fix all rotations
		
		for (int i=1; i<nodePath.Length; ++i) {
			// Each node faces the next one; the last node keeps its own rotation.
			nodePath[i-1].rotation = Quaternion.LookRotation(nodePath[i].position - nodePath[i-1].position);
		}
	}
}
