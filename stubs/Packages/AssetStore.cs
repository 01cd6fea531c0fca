// Stand-ins for the Asset Store packages that name no game type: the waypoint system (SWS) with its
// tween library (Holoville.HOTween), the FPS counter (CodeStage.AdvancedFPSCounter), the utility
// framework (KGFUtility, KGFMessageList) and the Standard Assets' WaypointCircuit. Only the members
// the game calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Holoville.HOTween
{
	public class Tweener { public bool isPaused { get; internal set; } = true; }
}

namespace SWS
{
	using Holoville.HOTween;

	public class splineMove : MonoBehaviour
	{
		public Tweener tween;
		public void StartMove() { tween = new Tweener { isPaused = false }; }
		public void Pause() { if (tween != null) tween.isPaused = true; }
		public void Resume() { if (tween != null) tween.isPaused = false; }
	}

	public class navMove : MonoBehaviour
	{
		public float speed = 5f;
		public bool paused { get; private set; }
		public void Pause(bool _stopUpdates) { paused = true; }
		public void Resume() { paused = false; }
		public void ChangeSpeed(float _value) { speed = _value; }
	}
}

namespace CodeStage.AdvancedFPSCounter.CountersData
{
	public class FPSCounterData { public int LastValue { get; internal set; } }
}

namespace CodeStage.AdvancedFPSCounter
{
	using CodeStage.AdvancedFPSCounter.CountersData;

	/// <summary>Counts the frame rate from the frame time.</summary>
	public class AFPSCounter : MonoBehaviour
	{
		public static AFPSCounter Instance { get; private set; }
		public FPSCounterData fpsCounter = new FPSCounterData();
		void Awake() { Instance = this; }
		void Update() { if (Time.deltaTime > 0f) fpsCounter.LastValue = Mathf.RoundToInt(1f / Time.deltaTime); }
	}
}

public static class KGFUtility
{
	public static void SetLayerRecursively(GameObject theGameObject, int theLayer)
	{
		theGameObject.layer = theLayer;
		foreach (Transform t in theGameObject.transform) SetLayerRecursively(t.gameObject, theLayer);
	}

	public static string JoinToString<T>(IEnumerable<T> theList, string theSeparator)
	{
		return string.Join(theSeparator, theList.Select(x => x.ToString()));
	}
}

public class KGFMessageList { }

public class WaypointCircuit : MonoBehaviour { }

// Named only by a using directive of the game.
namespace KGFUtils { public static class KGFUtilsNamespace { } }
