/*
 * Holds an ordered array of PathNode children and maps a normalized time to a position along them.
 * Only non-null, active nodes count. The time range is split into equal sections between them, and
 * each section is drawn as a straight segment or as a cubic curve using the nodes' tangents.
 * Reading the node array creates two child nodes when none exist. Each computed position also
 * stores the current section indices and length.
 */
using UnityEngine;

namespace lanlaTro
{
    [System.Serializable, ExecuteInEditMode]   
    public class Path : MonoBehaviour
    {
        private const int defaultSize = 2;

        // From 0 to 1
        [RangeAttribute(0f, 1f)]
        float time = 0f;
        float sectionTime;
        public Color pathColor = Color.green;
        public enum PathType { Linear, CubicBeizer }
        public PathType pathType = PathType.CubicBeizer;
        private int _currIndex = 1, _nextIndex = 1;

        [SerializeField]
        PathNode[] pathArray;

        /**
         * Times of the path nodes, kept in sync with the node count.
         */
        [SerializeField]
        float[] pathTimes;
        /// <summary>
        /// A new array is {0, …, 1}. Growing fills the new slots and the old last slot with the
        /// value halfway between the old second-to-last time and 1, and the last entry is always
        /// reset to 1. Example: {0, 0.5, 1} grown to 5 gives {0, 0.5, 0.75, 0.75, 1}. GetPosition
        /// does not read these times.
        /// </summary>
        float[] PathTimeList {
            get {
                if(pathTimes == null) {
                    pathTimes = new float[Size];
                    pathTimes[0] = 0;
                    pathTimes[Size - 1] = 1;
                } else if(pathTimes.Length != Size) {
                    if(Size > pathTimes.Length) {
                        int temp = pathTimes.Length - 1;
                        float t = pathTimes[pathTimes.Length - 2] + (1 - pathTimes[pathTimes.Length - 2])/2;
                        System.Array.Resize(ref pathTimes, Size);
                        for(int i = temp; i < Size - 1; i++) {
                            pathTimes[i] = t;
                        }
                    } else {
                        System.Array.Resize(ref pathTimes, Size);
                        pathTimes[0] = 0;
                    }
                    pathTimes[pathTimes.Length-1] = 1;
                }
                return pathTimes;
            }
        }

        void Update() {
        }

        /// <summary>
        /// Number of entries in the node array.
        /// </summary>
        public int Size {
            get {
                if(pathArray != null) {
                    return pathArray.Length;
                } else {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gets the node's current position with t.
        /// </summary>
        /// <param name="t">Time in between (0~1)</param>
        /// <returns>Vector3 Location on the Map</returns>
        public Vector3 GetPosition(float t) {
            int noNull = CountNonNullNode();
            bool select = PathArray[0] != null && PathArray[PathArray.Length -1] != null;
            if(noNull < 2) {
                Debug.LogError("Less than 2 waypoints found.");
                throw new UnassignedReferenceException("Empty Path OR Insufficient Nodes");
            }

            // We clamp it so that it never crosses the boundaries
            t = ClampTime(t);

            // At t 1 the last array slot is returned directly, even if inactive, with a fallback
            // to the first slot when it is null.
            if(t >= 1f) {
                if(PathArray[Size - 1] != null) {
                    return PathArray[Size - 1].Position;
                } else {
                    return PathArray[0].Position;
                }
            }

            // Example with 4 usable nodes and t 0.5: each section is 1/3 long and index1 is
            // (int)1.5 = 1. chunkTime is 0.5 - 1/3 ≈ 0.167, so chunkTime/sectionTime ≈ 0.5 is the
            // local time between the second and third usable nodes.
            float sectionTime = 1f/(noNull-1);

            int index1 = (int)((noNull-1) * t);
            int index2 = index1 + 1;
            float chunkTime = (t - index1 * sectionTime);
            
            this.sectionTime = sectionTime;
            _currIndex = index1;
            index2 = index1 + 1;
            _nextIndex = index2;

            // These indices count usable nodes, not array slots, so the lookup skips null and
            // inactive entries.
            PathNode node = GetNextPossibleNode(index1);
            PathNode nextNode = GetNextPossibleNode(index2);
            if(node == null || nextNode == null) {
                // return the default
                return PathArray[0].Position;
            } 

            Vector3 position = node.Position;

            switch(pathType) {
                case PathType.CubicBeizer: {
                    // The curve runs from this node's position, through its LeadingTangent and the
                    // next node's TrailingTangent, to the next node's position.
                    position = BezierCurve.CubicBezierCurve(node.transform.position, node.LeadingTangent, nextNode.TrailingTangent, nextNode.transform.position, chunkTime / sectionTime);
                    break;
                }
                case PathType.Linear:
                default: {
                    position = (node.Position + ((chunkTime / sectionTime) * (nextNode.Position - node.Position)));
                    break;
                }
            }
            return position;
        }

        public PathNode[] GetPathArray() {
            return PathArray;
        }

        /// <summary>
        /// Returns the raw array slot, which may be null or inactive, or null when the index is
        /// past the end.
        /// </summary>
        public PathNode GetNodeByIndex(int index) {
            if(index >= PathArray.Length) {
                return null;
            } else {
                return PathArray[index];
            }
        }

        /// <summary>
        /// Creates two child nodes when no array exists, so reads through this property never see
        /// null. Size reads the raw field and reports 0 until then.
        /// </summary>
        PathNode[] PathArray {
            get {
                if (pathArray == null) {
                    pathArray = new PathNode[2];
                    pathArray[0] = CreateNode();
                    pathArray[1] = CreateNode();
                }
                return pathArray;
            }
        }
        
        /// <summary>
        /// Each node is a new GameObject parented under this path's transform, so it moves with the
        /// path.
        /// </summary>
        PathNode CreateNode() {
            GameObject o = new GameObject("Node");
            PathNode pn = o.AddComponent<PathNode>();
            pn.Reset();
            o.transform.parent = transform;
            return pn;
        }

        Vector3 CubicBeizerCurve(PathNode lhs, PathNode rhs, float time) {
            return BezierCurve.CubicBezierCurve(lhs.transform.position, lhs.TrailingTangent, rhs.LeadingTangent, rhs.transform.position, ClampTime(time));
        }

        int CountNonNullNode() {
            int u = 0;
            for(int i = 0; i < PathArray.Length; i++) {
                if(PathArray[i] != null && PathArray[i].gameObject.activeSelf) {
                    u++;
                }
            }
            return u;
        }
        
        /// <summary>
        /// Counts usable nodes along the array and returns the one at that usable position, or null
        /// past the last usable one. Example: slots [A, null, B, C] with index 1 give B.
        /// </summary>
        PathNode GetNextPossibleNode(int index) {
            if(index >= PathArray.Length){
                return null;
            }
            int noNull = CountNonNullNode();
            PathNode node = null;

            if(index < noNull) {
                int num = 0;
                for(int i = 0; i < Size; i++) {
                    if(PathArray[i] != null && PathArray[i].gameObject.activeSelf) {
                        if(num == index) {
                            node = PathArray[i];
                            break;
                        } else {
                            num++;
                        }
                    }
                }
            }
            return node;
        }

        float ClampTime(float t) {
            if(t > 1) {
                t = 1f;
            }
            if(t < 0) {
                t = 0;
            }
            return t;
        }

        #region renderCodeZone

        void OnDrawGizmos() {
        }
        #endregion
    }
}
