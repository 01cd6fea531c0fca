/*
 * Declares a component holding serializable probe-area settings and a choice between grid and
 * random probe placement.
 */
using UnityEngine;

[AddComponentMenu("Light Probe Helper/Light Probe Generator")]
public class LightProbeGenerator : MonoBehaviour {
    [System.Serializable]
    public class LightProbeArea {
        /// <summary>
        /// Per-axis subdivision counts, five on each axis unless changed in the inspector.
        /// </summary>
        public Vector3 Subdivisions = Vector3.one * 5f;
        public Bounds ProbeVolume;
        public int RandomCount;
    }

    public enum LightProbePlacementType {
        Grid,
        Random
    }
}
