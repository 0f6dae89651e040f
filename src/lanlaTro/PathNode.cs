/*
 * One waypoint of a Path. Its position is the node's world position, and its two tangents are
 * the Bezier handles on either side of it, kept as offsets from the node so they move with it.
 */
using UnityEngine;

namespace lanlaTro
{
    [System.Serializable, ExecuteInEditMode]
    public class PathNode : MonoBehaviour
    {
        private const float defaultTangentLength = 1f;

        [SerializeField]
        Vector3 leadingTangent;
        [SerializeField]
        Vector3 trailingTangent;

        public Vector3 Position {
            get { return transform.position; }
        }

        /// <summary>
        /// World position of the handle towards the next node.
        /// </summary>
        public Vector3 LeadingTangent {
            get { return transform.position + leadingTangent; }
            set { leadingTangent = value - transform.position; }
        }

        /// <summary>
        /// World position of the handle towards the previous node.
        /// </summary>
        public Vector3 TrailingTangent {
            get { return transform.position + trailingTangent; }
            set { trailingTangent = value - transform.position; }
        }

        /// <summary>
        /// Puts both handles back on the node's forward axis, one unit ahead and one behind.
        /// </summary>
        public void Reset() {
            leadingTangent = Vector3.forward * defaultTangentLength;
            trailingTangent = -Vector3.forward * defaultTangentLength;
        }
    }
}
