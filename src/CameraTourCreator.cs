/*
 * Moves this object toward one child of WaypointRoute at a time. On arrival it pauses, then picks
 * the next child in order, in a loop, or at random, depending on movementType. Each target's
 * WaypointInfo can override the pause, approach speed and rotate speed through
 * UpdateCWWaypointInfo, which fills SecondsToPause, resumeSpeed and AutoRotateSpeed. CamSpeed
 * takes resumeSpeed when playCam fires. stopCam, playCam and StopSlowMotion are called by name
 * through Invoke and coordinate only through CamSpeed and resumeSpeed.
 */
using UnityEngine;

namespace CameraTour {
	public class CameraTourCreatorBase : MonoBehaviour {}

	public class CameraTourCreator : CameraTourCreatorBase {					
		Transform transform_cache;
		[Header("WAYPOINT ROUTE SETTINGS")]
		public GameObject WaypointRoute;
		[Range(0, 9999)]
		public float SecondsToPause;
		/// <summary>
		/// Inspector values captured in Start, restored for every waypoint whose WaypointInfo does
		/// not override them.
		/// </summary>
		float originalSecondsToPause;
		[Range(0,100)]
		public float WaypointStopDist = 1f;
		
		[Header("WAYPOINT MOTION SETTINGS")]
		public MovementType movementType;	
		[Range(0, 9999)]	
		public float CamSpeed = 15f;
		float originalCamSpeed = 15f;
		/// <summary>
		/// Speed the camera will take once the current pause ends; it is set from the current
		/// waypoint's settings or by stopCam.
		/// </summary>
		float resumeSpeed; // needed for pause method
	 	public enum MovementType { PLAY_LOOP, PLAY_ONCE, PLAY_RANDOM }
				
		[Header("ROTATION SETTINGS")]
		public RotationType rotationType = RotationType.AUTO_Y_ROTATE;				
		public enum RotationType { OBJECT_FOCUS, AUTO_Y_ROTATE, FOCUS_EACH_WAYPOINT }
		[Range(0, 999)]
		public float AutoRotateSpeed = 5f;		
		float originalRotateSpeed = 5f;
		public GameObject ObjectToFocus;
		
		[Header("SLOW MOTION SETTINGS")]
		public bool useSlowMotion = false;
		public float sloMoDistance = 5f;
		public float slowMoSpeed = 1.2f;
		public float slowMoDuration = 5f;
		bool isSloMo = false;
		
		float focusSpeed = 6.0f;
		GameObject cw; // Current Waypoint
		int cwi = 0; // current waypoint index
				
		void Start () {	
			transform_cache = transform;	
			originalCamSpeed = CamSpeed;
			originalSecondsToPause = SecondsToPause;
			originalRotateSpeed = AutoRotateSpeed;

			if(WaypointRoute == null || WaypointRoute.transform.childCount < 1){
				Debug.Log("[CAMERA TOUR CREATOR]: Your Waypoint Route is not specified / setup on your camera!");
			}
			else if(movementType == MovementType.PLAY_RANDOM){
				cw = WaypointRoute.transform.GetChild(Random.Range(0, WaypointRoute.transform.childCount)).gameObject;
				UpdateCWWaypointInfo();
				// The first target's speed applies at once, with no initial pause.
				CamSpeed = resumeSpeed;
			}
			else {
				cw = WaypointRoute.transform.GetChild(cwi).gameObject;
				UpdateCWWaypointInfo();
				CamSpeed = resumeSpeed;
			}
		}

		void UpdateCWWaypointInfo(){
			if(cw != null){
				WaypointInfo wi = cw.GetComponent<WaypointInfo>();
				if(wi != null && wi.overrideMainSettings){
					SecondsToPause = wi.secondsToPause;
					resumeSpeed = wi.cameraSpeed;
					AutoRotateSpeed = wi.newRotateSpeed;
				}else{
					SecondsToPause = originalSecondsToPause;
					resumeSpeed = originalCamSpeed;
					AutoRotateSpeed = originalRotateSpeed;
				}
			}
		}

		void Update() {					
			if(WaypointRoute != null){
				int wcc = WaypointRoute.transform.childCount;
				// With no waypoints, nothing moves; only the settings are refreshed.
				if(wcc < 1){
					UpdateCWWaypointInfo();
				}else{
					// Slow motion starts at most once until StopSlowMotion clears isSloMo, and not
					// while paused (CamSpeed 0). With sloMoDistance 5, WaypointStopDist 1 and
					// slowMoSpeed 1.2, the last 4 units take about 3.3 seconds.
					if(useSlowMotion && cw != null && !isSloMo && CamSpeed != 0 && Vector3.Distance(cw.transform.position, transform_cache.position) <= sloMoDistance){
						isSloMo = true;
						CamSpeed = slowMoSpeed;
						Invoke("StopSlowMotion", slowMoDuration);
					}

					if(cw != null && Vector3.Distance(cw.transform.position, transform_cache.position) <= WaypointStopDist){
						// stopCam stores the current speed, but the branch below calls
						// UpdateCWWaypointInfo, which replaces resumeSpeed with the new target's
						// speed, so playCam resumes at that speed.
						stopCam();
						if(wcc != 1){
							// A random pick can be the same child again.
							if(movementType == MovementType.PLAY_RANDOM) {cw = WaypointRoute.transform.GetChild(Random.Range(0, wcc)).gameObject; UpdateCWWaypointInfo();}

							if(movementType == MovementType.PLAY_ONCE){
								// At the last index, PLAY_ONCE keeps the last child as the target.
								if(cwi < wcc-1) {cwi++; cw = WaypointRoute.transform.GetChild(cwi).gameObject; UpdateCWWaypointInfo();}					
							}

							if(movementType == MovementType.PLAY_LOOP){
								if(cwi >= wcc-1) {cwi = 0; cw = WaypointRoute.transform.GetChild(cwi).gameObject; UpdateCWWaypointInfo();} else {cwi++; cw = WaypointRoute.transform.GetChild(cwi).gameObject; UpdateCWWaypointInfo();}
							}
						}				
					}else{
						// MoveTowards never passes the target; at CamSpeed 15 and 0.02 s per
						// frame, the step is 0.3 units.
						float step = CamSpeed * Time.deltaTime;
						transform_cache.position = Vector3.MoveTowards(transform_cache.position, cw.transform.position, step);
					}
				}
				
				// Turns about the local Y axis by AutoRotateSpeed degrees per second.
				if (rotationType == RotationType.AUTO_Y_ROTATE) transform_cache.Rotate(Vector3.up * AutoRotateSpeed * Time.deltaTime);
				if (rotationType == RotationType.OBJECT_FOCUS) {
					if(ObjectToFocus == null){
						Debug.Log("[CAMERA TOUR CREATOR]: You need to specify an object to focus on.");
						return;
					}
					Quaternion rot = Quaternion.LookRotation(ObjectToFocus.transform.position - transform_cache.position); 
					// Using deltaTime times focusSpeed as the Slerp fraction eases the turn, so it
					// slows as the camera nears the target rotation.
					transform_cache.rotation = Quaternion.Slerp(transform_cache.rotation, rot, Time.deltaTime * focusSpeed);
				}

				if (rotationType == RotationType.FOCUS_EACH_WAYPOINT && cw != null){
					Quaternion rot = Quaternion.LookRotation(cw.transform.position - transform_cache.position); 
					// A waypoint's newRotateSpeed sets how fast the camera turns toward it.
					transform_cache.rotation = Quaternion.Slerp(transform_cache.rotation, rot, Time.deltaTime * AutoRotateSpeed);
				}
			}
		}
		
		void playCam(){
			CamSpeed = resumeSpeed;
		}
			
		void stopCam() {			
			// resumeSpeed keeps the speed so playCam can restore it after SecondsToPause seconds.
			resumeSpeed = CamSpeed;
			CamSpeed = 0;
			Invoke("playCam", SecondsToPause);
		}

		void StopSlowMotion () {
			// During a pause, playCam restores resumeSpeed, the current waypoint's speed.
			if(CamSpeed != 0) CamSpeed = resumeSpeed;
			// Clearing the flag lets slow motion trigger again.
			isSloMo = false;
		}
	}	
}
