/*
 * Graph node of the road path that links to the nodes before and after it and records a check
 * point flag, an index and a distance to the end in each direction. SetNextNode and SetPreNode
 * each add a link at the end of their array, growing it by one, and ignore a node that is already
 * linked.
 */
using UnityEngine;

public class XRoadPathNode : XNodeHandle {

	public XRoadPathNode[] prePoints;
	
	public XRoadPathNode[] nextPoints;
	
	public bool isCheckPoint;
	
	public bool isDisToEndCalced;
	
	public bool isDisToEndRCalced;
	
	public int index = -1;
	
	/// <summary>
	/// float.MaxValue, with its calced flag false, marks a distance not yet set.
	/// </summary>
	public float disToEnd = float.MaxValue;
	
	public float disToEndR = float.MaxValue;
	
	public void SetNextNode(XRoadPathNode node){
		
		if (nextPoints == null) {
			nextPoints = new XRoadPathNode[1];
		}else{
			for(int i=0; i<nextPoints.Length; ++i){
				if(nextPoints[i] == node){
					return;
				}
			}
			
			System.Array.Resize<XRoadPathNode>(ref nextPoints, nextPoints.Length + 1);
		}
		
		nextPoints[nextPoints.Length - 1] = node;
		
	}
	
	public void SetPreNode(XRoadPathNode node){
		
		if (prePoints == null) {
			prePoints = new XRoadPathNode[1];
		}else{
			for(int i=0; i<prePoints.Length; ++i){
				if(prePoints[i] == node){
					return;
				}
			}
			
			System.Array.Resize<XRoadPathNode>(ref prePoints, prePoints.Length + 1);
		}
		
		prePoints[prePoints.Length - 1] = node;
		
	}
	
}
