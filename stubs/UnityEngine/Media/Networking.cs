// Stand-in for the Unity engine's UNet high-level networking (UnityEngine.Networking): components
// named only by the typeof table in src/TalvoRia/SafeRemoveComponent/Dependencies.cs; empty.
namespace UnityEngine.Networking
{
    public sealed class NetworkIdentity : MonoBehaviour { }
    public class NetworkBehaviour : MonoBehaviour { }
    public class NetworkAnimator : NetworkBehaviour { }
    public class NetworkLobbyPlayer : NetworkBehaviour { }
    public class NetworkProximityChecker : NetworkBehaviour { }
    public class NetworkTransform : NetworkBehaviour { }
    public class NetworkTransformChild : NetworkBehaviour { }
    public class NetworkTransformVisualizer : NetworkBehaviour { }
    public class NetworkManager : MonoBehaviour { }
    public class NetworkLobbyManager : NetworkManager { }
    public class NetworkManagerHUD : MonoBehaviour { }
}
