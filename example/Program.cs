// The start, doing the engine's part. Arguments: movementType rotationType (PLAY_LOOP AUTO_Y_ROTATE).
using System;
using CameraTour;
using UnityEngine;

// Builds a four-waypoint route with a visualizer, gives the second waypoint its own speed of 8,
// and sets a camera tour to fly the route around a focus object. It then draws the gizmos once and
// runs 750 frames of 0.02 s, which is 15 seconds, printing the camera's state every 25 frames.
GameObject route = new GameObject("Route"), focus = new GameObject("Focus");
route.AddComponent<WaypointVisualizer>();
foreach (Vector3 point in new[] { new Vector3(0, 0, 20), new Vector3(20, 0, 20), new Vector3(20, 5, 0), new Vector3(0, 0, 0) }) {
	GameObject waypoint = new GameObject("Waypoint");
	waypoint.transform.position = point;
	waypoint.transform.SetParent(route.transform);
}
WaypointInfo info = route.transform.GetChild(1).gameObject.AddComponent<WaypointInfo>();
info.overrideMainSettings = true;
info.cameraSpeed = 8;
focus.transform.position = new Vector3(10, 0, 10);
CameraTourCreator camera = new GameObject("Camera").AddComponent<CameraTourCreator>();
camera.WaypointRoute = route;
camera.ObjectToFocus = focus;
camera.SecondsToPause = 1;
camera.CamSpeed = 12;
camera.useSlowMotion = true;
// Enum.Parse matches the name case-sensitively and throws ArgumentException on an unknown name,
// such as a lowercase play_loop.
if (args.Length > 0) camera.movementType = Enum.Parse<CameraTourCreator.MovementType>(args[0]);
if (args.Length > 1) camera.rotationType = Enum.Parse<CameraTourCreator.RotationType>(args[1]);

Engine.DrawGizmos();
for (int frame = 1; frame <= 750; frame++) {
	Engine.Frame(0.02f);
	// frame / 50 gives elapsed seconds, so frame 25 prints t=0.5s and frame 750 prints t=15.0s.
	if (frame % 25 == 0)
		Console.WriteLine(FormattableString.Invariant($"t={frame / 50f:F1}s position {camera.transform.position} CamSpeed {camera.CamSpeed:F1} forward {camera.transform.forward}"));
}
