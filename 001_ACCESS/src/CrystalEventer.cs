/*
 * Holds a list of crystals and hands them to passing agents while the game runs. Start announces
 * the object as a building with props, subscribes to target-list answers, and starts a coroutine
 * that asks for ground and flying targets around it at random intervals while crystals remain.
 * Each answer gives the last crystal to the first nearby agent with an empty props holder by
 * sending it OnGetProps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


[ExecuteInEditMode]
public class CrystalEventer : MonoBehaviour {
	public List<CrystalPrefab> crystalls;
	public Vector2 lookingTimeRange = new Vector2(0.2f,0.5f);
	public  float distanceToGetProps;
	/// <summary>
	/// Built once in Start and reused by every request. Answers are matched to this object through
	/// its requester.
	/// </summary>
	private DataInfo.TargetRequestInfo requestTargetInfo ;
	
	void Start() {
		if(Application.isPlaying) {
			requestTargetInfo = new DataInfo.TargetRequestInfo();
			requestTargetInfo.requester = this.gameObject;
			requestTargetInfo.point = transform.position;
			requestTargetInfo.aroundArea = distanceToGetProps;
			requestTargetInfo.targetType = new List<DataInfo.TargetTypeObject>();
			requestTargetInfo.targetType.AddRange(new List<DataInfo.TargetTypeObject>() { DataInfo.TargetTypeObject.ground,DataInfo.TargetTypeObject.fly });
			
			ACCESS.Message.Manager.MessageRegister<GameObject, List<DataInfo.TargetInfo>>(this, DataInfo.TargetMessages.ToStringGetFast(DataInfo.TargetMsg.Answer_Target_GetAll), OnUpdateTargetHandler);
			ACCESS.Message.Manager.MessageCall<DataInfo.TargetInfo>(this, DataInfo.TargetMessages.ToStringGetFast(DataInfo.TargetMsg.Target_Move),new DataInfo.TargetInfo() {
																									transform = this.transform,
																									type = DataInfo.TargetTypeObject.buildingWithProps,
			});
			StartCoroutine("LookingForRivals");
		}
	}

	private void OnUpdateTargetHandler(GameObject requester,List<DataInfo.TargetInfo> newTargetInfoList) {
		foreach (DataInfo.TargetInfo newTargetInfo in newTargetInfoList) {
			if(crystalls.Count==0) { return;}
			if(newTargetInfo.transform==null) { continue;}
			// An answer for another requester, or a nearby target without the agent component,
			// returns and drops the rest of the list.
			if (!requester.Equals(requestTargetInfo.requester)) { return; }
			if ((Vector3.Distance(transform.position, newTargetInfo.transform.position) < distanceToGetProps)) {
				if(newTargetInfo.transform==null){return;}
				NavMeshSimpleAgentController agent = newTargetInfo.transform.GetComponentInChildren<NavMeshSimpleAgentController>();
				if(agent==null) { return; }
				Transform props = agent.propsTransform;
				if(props && props.childCount==0) {
					 // Crystals go out from the end of the list, at most one per answer. With
					 // three crystals, the third is given and removed, then the loop stops.
					 CrystalPrefab crystall =  crystalls[crystalls.Count-1];
					 newTargetInfo.transform.gameObject.SendMessage("OnGetProps",crystall , SendMessageOptions.DontRequireReceiver);
					crystalls.Remove(crystall);
					break;
				}
			}
		}
	}
	void OnDrawGizmosSelected() {
	}
	
	IEnumerator LookingForRivals() {
		Vector3 myPosition = transform.position;// Static position
		// Each wait is drawn from lookingTimeRange, which is 0.2 to 0.5 seconds by default.
		float nextCheckTime = Time.time + UnityEngine.Random.Range(lookingTimeRange.x,lookingTimeRange.y);
		while (true) {
			if (Time.time > nextCheckTime) { // Frame too fast -> sleep
				nextCheckTime = Time.time + UnityEngine.Random.Range(lookingTimeRange.x,lookingTimeRange.y);
				if(crystalls.Count>0) {
				requestTargetInfo.aroundArea = distanceToGetProps; 
				ACCESS.Message.Manager.MessageCall<DataInfo.TargetRequestInfo>(this, DataInfo.TargetMessages.ToStringGetFast(DataInfo.TargetMsg.Request_Target_GetAll), requestTargetInfo);
				}
			}			
			yield return null;
		}
	}
}
