/*
 * Tests drive CameraTourCreator and WaypointVisualizer through the engine in 0.02 s frames, fifty
 * to a second. Tour builds each camera and a route with one child waypoint per point. Run steps
 * time and reports how many frames passed before an optional condition held, so 49 to 51 frames
 * means about one second. Visits turns camera positions into the order of waypoints reached.
 * Output redirects standard output to collect printed lines, such as logged messages and gizmo
 * calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static CameraTour.CameraTourCreator.MovementType;
using static CameraTour.CameraTourCreator.RotationType;

// The tests share one scene and standard output.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CameraTour.Tests {
	public class CameraTourTests {
		/// <summary>
		/// xUnit builds a new instance for every test, so each test starts with empty behaviour and
		/// invoke lists, nothing marked started, and time at zero.
		/// </summary>
		public CameraTourTests() { Engine.NewScene(); }

		/// A camera at the origin, its route's waypoints at these points.
		static CameraTourCreator Tour(params Vector3[] points) {
			CameraTourCreator camera = new GameObject("Camera").AddComponent<CameraTourCreator>();
			camera.WaypointRoute = new GameObject("Route");
			foreach (Vector3 point in points) {
				GameObject waypoint = new GameObject("Waypoint");
				waypoint.transform.position = point;
				waypoint.transform.SetParent(camera.WaypointRoute.transform);
			}
			return camera;
		}

		static readonly Vector3[] Square = { new Vector3(0, 0, 10), new Vector3(10, 0, 10), new Vector3(10, 0, 0) };

		/// Runs 0.02 s frames for `seconds`, or until `until` holds; returns the frames run.
		static int Run(float seconds, Func<bool> until = null) {
			// For example, 2 seconds gives 100 frames. The condition is checked only after a
			// frame, so one that already holds is seen after the first frame.
			int frames = (int)Math.Round(seconds * 50);
			for (int frame = 1; frame <= frames; frame++) {
				Engine.Frame(0.02f);
				if (until != null && until()) return frame;
			}
			return frames;
		}

		/// The waypoints reached, in order.
		static List<int> Visits(CameraTourCreator camera, float seconds) {
			List<int> visits = new List<int>();
			Transform route = camera.WaypointRoute.transform;
			Run(seconds, () => {
				for (int i = 0; i < route.childCount; i++)
					if (Vector3.Distance(route.GetChild(i).position, camera.transform.position) <= camera.WaypointStopDist && visits.LastOrDefault(-1) != i)
						visits.Add(i);
				return false;
			});
			return visits;
		}

		static string[] Output(Action action) {
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			action();
			Console.SetOut(console);
			return output.ToString().Split(Environment.NewLine);
		}

		[Theory]
		[InlineData(PLAY_LOOP, new[] { 0, 1, 2, 0 })]
		[InlineData(PLAY_ONCE, new[] { 0, 1, 2 })]
		public void FliesAtCamSpeedToEachWaypointInOrderThenLoopsOrStops(CameraTourCreator.MovementType movement, int[] visits) {
			CameraTourCreator camera = Tour(Square);
			camera.movementType = movement;
			Engine.Frame(0.02f);
			// One frame from the origin toward (0, 0, 10) at the expected default speed of 15
			// gives z = 0.3.
			Assert.Equal(15 * 0.02f, camera.transform.position.z, 4);
			// Take(4) keeps the loop's return to waypoint 0. The once-through tour yields only
			// three entries, so the sequences compare equal only if it stops.
			Assert.Equal(visits, Visits(camera, 5).Take(4));
		}

		[Fact]
		public void RandomTourKeepsReachingTheRoutesWaypoints() {
			CameraTourCreator camera = Tour(Square);
			camera.movementType = PLAY_RANDOM;
			// Only the number of arrivals in 20 s is checked, not their order, since the route is
			// random.
			Assert.True(Visits(camera, 20).Count > 5);
		}

		[Theory]
		[InlineData(true, 5f, 0.5f)]
		[InlineData(false, 15f, 30f)]
		public void WaypointInfoOverridesSpeedAndRotateSpeedOnlyWithItsFlag(bool overrides, float speed, float rotateSpeed) {
			CameraTourCreator camera = Tour(new Vector3(0, 0, 10));
			WaypointInfo info = camera.WaypointRoute.transform.GetChild(0).gameObject.AddComponent<WaypointInfo>();
			info.overrideMainSettings = overrides;
			info.cameraSpeed = 5;
			camera.AutoRotateSpeed = 30;
			Engine.Frame(0.02f);
			// With the flag set, the first frame moves 5 × 0.02 = 0.1 units and AutoRotateSpeed is
			// expected to become 0.5. Without it, the speed stays 15 and the rotate speed stays
			// 30.
			Assert.Equal(speed * 0.02f, camera.transform.position.z, 4);
			Assert.Equal(rotateSpeed, camera.AutoRotateSpeed);
		}

		[Fact]
		public void SlowMotionStartsWithinSloMoDistanceButNotInAPauseAndLastsSlowMoDuration() {
			CameraTourCreator camera = Tour(new Vector3(0, 0, 20), new Vector3(0, 0, 22));
			camera.useSlowMotion = true;
			// The chained assignment sets both the pause and the slow-motion length to 1 second.
			camera.slowMoDuration = camera.SecondsToPause = 1;
			Run(5, () => camera.CamSpeed != 15);
			Assert.Equal(1.2f, camera.CamSpeed);
			// The drop to 1.2 is expected between z = 15 and 15.4, about 5 units before the first
			// waypoint at 20.
			Assert.InRange(camera.transform.position.z, 15f, 15.4f);
			Assert.InRange(Run(2, () => camera.CamSpeed != 1.2f), 49, 51);
			Assert.Equal(15, camera.CamSpeed);
			Run(5, () => camera.CamSpeed == 0);
			// After slow motion ends, the camera next stops at speed 0, and that pause must also
			// last SecondsToPause, about 50 frames.
			Assert.InRange(Run(2, () => camera.CamSpeed != 0), 49, 51);
		}

		[Fact]
		public void StandsAtEachWaypointForItsPauseThenFliesOnAtTheNextOnesSpeed() {
			CameraTourCreator camera = Tour(Square);
			WaypointInfo info = camera.WaypointRoute.transform.GetChild(1).gameObject.AddComponent<WaypointInfo>();
			info.overrideMainSettings = true;
			info.cameraSpeed = 5;
			info.secondsToPause = 2;
			camera.SecondsToPause = 1;
			// Waypoint 0 at (0, 0, 10) is reached after about 10 / 15 s. The pause there uses the
			// camera's 1 second, and the camera must not move during it.
			Run(2, () => camera.CamSpeed == 0);
			Vector3 arrival = camera.transform.position;
			Assert.InRange(Run(2, () => camera.CamSpeed != 0), 49, 51);
			Assert.Equal(arrival, camera.transform.position);
			// The speed after the pause comes from the next waypoint, whose WaypointInfo gives 5.
			Assert.Equal(5, camera.CamSpeed);
			Run(3, () => camera.CamSpeed == 0);
			// The pause at waypoint 1 uses its own 2 seconds, 100 frames. The flight on to
			// waypoint 2, which has no WaypointInfo, returns to 15.
			Assert.InRange(Run(3, () => camera.CamSpeed != 0), 99, 101);
			Assert.Equal(15, camera.CamSpeed);
		}

		[Fact]
		public void TurnsAboutYOrTowardTheFocusObjectOrTheCurrentWaypoint() {
			Vector3 waypoint = new Vector3(10, 0, 0);
			CameraTourCreator autoY = Tour(waypoint), objectFocus = Tour(waypoint), eachWaypoint = Tour(waypoint);
			autoY.AutoRotateSpeed = 30;
			objectFocus.rotationType = OBJECT_FOCUS;
			objectFocus.ObjectToFocus = new GameObject("Focus");
			objectFocus.ObjectToFocus.transform.position = new Vector3(0, 10, -10);
			eachWaypoint.rotationType = FOCUS_EACH_WAYPOINT;
			objectFocus.CamSpeed = eachWaypoint.CamSpeed = 0;
			Run(2);
			// Turning 30 degrees a second for 2 s gives 60 degrees about y from (0, 0, 1), which
			// is (sin 60, 0, cos 60) = (0.866, 0, 0.5).
			Assert.InRange(Vector3.Distance(autoY.transform.forward, new Vector3(0.866f, 0, 0.5f)), 0, 0.01f);
			// With speed 0, the camera stays at the origin, so the direction to (0, 10, -10)
			// normalises to (0, 0.7071, -0.7071).
			Assert.InRange(Vector3.Distance(objectFocus.transform.forward, new Vector3(0, 0.7071f, -0.7071f)), 0, 0.01f);
			Assert.InRange(Vector3.Distance(eachWaypoint.transform.forward, new Vector3(1, 0, 0)), 0, 0.01f);
		}

		[Fact]
		public void LogsAMissingRouteOrFocusObjectAndStays() {
			CameraTourCreator noRoute = Tour(), emptyRoute = Tour();
			noRoute.WaypointRoute = null;
			Tour(Square).rotationType = OBJECT_FOCUS;
			string[] log = Output(() => Run(1));
			// One route is null and the other has no children. Exactly two matching lines over 50
			// frames means each camera logs once, not every frame.
			Assert.Equal(2, log.Count(line => line == "[CAMERA TOUR CREATOR]: Your Waypoint Route is not specified / setup on your camera!"));
			Assert.Contains("[CAMERA TOUR CREATOR]: You need to specify an object to focus on.", log);
			// Neither camera without a usable route may move from the origin.
			Assert.Equal(new Vector3(0, 0, 0), noRoute.transform.position);
			Assert.Equal(new Vector3(0, 0, 0), emptyRoute.transform.position);
		}

		/// <summary>
		/// The printed gizmo colour: blue at half alpha.
		/// </summary>
		const string Blue = " color RGBA(0.000, 0.000, 1.000, 0.500)";

		[Fact]
		public void DrawsTheRouteAsItsSwitchesSay() {
			WaypointVisualizer visualizer = Tour(new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(2, 0, 0)).WaypointRoute.AddComponent<WaypointVisualizer>();
			Tour(new Vector3(5, 0, 0), new Vector3(6, 0, 0)).WaypointRoute.AddComponent<WaypointVisualizer>();
			// Each call repaints all gizmos, so every assertion sees the switches as set just
			// before it.
			string[] Drawn(string call) => Output(Engine.DrawGizmos).Where(line => line.StartsWith("Gizmos." + call)).ToArray();
			visualizer.showWaypointNodes = false;
			// With this route's nodes hidden, only the other route's two cubes are drawn, and no
			// WaypointInfo is added to this route.
			Assert.Equal(2, Drawn("DrawCube").Length);
			Assert.Null(visualizer.transform.GetChild(0).gameObject.GetComponent<WaypointInfo>());
			visualizer.showWaypointNodes = true;
			// A line to each next waypoint; the closing line from three waypoints on.
			Assert.Equal(4, Drawn("DrawLine").Length);
			Assert.Contains("Gizmos.DrawLine((0.00, 0.00, 0.00), (2.00, 0.00, 0.00))" + Blue, Drawn("DrawLine"));
			visualizer.Draw_As_Loop = false;
			Assert.Equal(3, Drawn("DrawLine").Length); // two, and the other route's
			Assert.Contains("Gizmos.DrawCube((2.00, 0.00, 0.00), (2.00, 2.00, 2.00))" + Blue, Drawn("DrawCube"));
			// Each drawn node was given a WaypointInfo, which marks it.
			Assert.Contains("Gizmos.DrawSphere((2.00, 0.00, 0.00), 0.6) color RGBA(1.000, 0.920, 0.016, 1.000)", Drawn("DrawSphere"));
			visualizer.zoomWaypoints = true;
			visualizer.showRouteInEditor = false;
			// The single line left is the other route's, and the three tall cubes are this route's
			// zoomed nodes.
			Assert.Single(Drawn("DrawLine"));
			Assert.Equal(3, Drawn("DrawCube").Count(line => line.Contains("(1.00, 200.00, 1.00))")));
			visualizer.hideAllInEditor = true;
			// Hiding everything leaves only the other route's two cubes.
			Assert.Equal(2, Drawn("DrawCube").Length);
		}
	}
}
