/*
 * Settings for one waypoint. CameraTourCreator applies the pause, approach speed and rotate speed
 * only when overrideMainSettings is true. The waypoint is drawn as a yellow sphere gizmo of radius
 * 0.6.
 */
using UnityEngine;

namespace CameraTour {
    public class WaypointInfo : MonoBehaviour {
        
        void OnDrawGizmos() {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position, 0.6f);
        }

        [Header("Override Main Settings? (with these)")]
        public bool overrideMainSettings = false;

        [Header("How long to pause at this waypoint?")]
        [Range(0, 9999)]
        public float secondsToPause = 2f;

        [Header("Camera speed approaching this waypoint?")]        
        public float cameraSpeed = 15f;

        [Header("Rotate speed when approaching this point?")]
        public float newRotateSpeed = 0.5f;
    }   
}
