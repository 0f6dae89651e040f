// Stand-in for uLink.MonoBehaviour: a script base that reaches the NetworkView on its object.
namespace uLink
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
    }
}
