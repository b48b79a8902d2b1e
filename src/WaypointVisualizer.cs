/*
 * Draws editor gizmos for this object's children: a cube per child, lines between neighbouring
 * children and, optionally, a closing line from first to last. While drawing nodes it adds a
 * WaypointInfo to any child without one.
 */
using UnityEngine;

namespace CameraTour {
	public class WaypointVisualizer : MonoBehaviour {

		public bool showWaypointNodes = true;
		public bool showRouteInEditor = true;
		public bool Draw_As_Loop = true;
		public bool hideAllInEditor = false; // To hide all waypoints temporarly
		public bool zoomWaypoints = false;
		public Color color = new Color(0, 0, 1, 0.5f);
		int wcc = 0; // waypoint child count

		void Start () {		
		}

		void Update () {
		}

		void OnDrawGizmos() {	
			wcc = transform.childCount;

			if(wcc > 0 && !hideAllInEditor){
				for(int i = 0; i < wcc; i++){
					if(transform.GetChild(i) != null){
						if(showWaypointNodes){
							Gizmos.color = color;
							// Zoom draws each node as a 1 by 200 by 1 column instead of a 2-unit
							// cube.
							if(zoomWaypoints)
								Gizmos.DrawCube(transform.GetChild(i).position, new Vector3(1f,200f,1f));
							else
								Gizmos.DrawCube(transform.GetChild(i).position, new Vector3(2f,2f,2f));

							// This runs only when showWaypointNodes is on.
							if(transform.GetChild(i).gameObject.GetComponent<WaypointInfo>() == null){
								 transform.GetChild(i).gameObject.AddComponent<WaypointInfo>();
							}
						}				
						
						if(showRouteInEditor && i > 0){
							Gizmos.color = color;						
							Gizmos.DrawLine (transform.GetChild(i-1).position, transform.GetChild(i).position);			
						}
					}
				}
				
				// More than two children are needed; with two, the closing line would repeat the
				// single segment.
				if(showRouteInEditor && wcc > 2 && Draw_As_Loop){
					Gizmos.color = color;
					Gizmos.DrawLine (transform.GetChild(0).position, transform.GetChild(wcc-1).position);		
				}			
			}
		}
	}	
}
