// Stand-in for the A* Pathfinding Project: components that only the typeof table of
// TalvoRia/SafeRemoveComponent/Dependencies.cs names; empty.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Empty here, unlike the package's AILerp and RichAI, which move agents along computed paths.
    /// </summary>
    public class AILerp : MonoBehaviour { }
    public class RichAI : MonoBehaviour { }
    public class DynamicGridObstacle : MonoBehaviour { }
    public class RaycastModifier : MonoBehaviour { }
    public class SimpleSmoothModifier : MonoBehaviour { }
    public class SingleNodeBlocker : MonoBehaviour { }
}

namespace Pathfinding.RVO
{
    public class RVOController : MonoBehaviour { }
}

namespace Pathfinding.Legacy
{
    public class LegacyAIPath : AIPath { }
    public class LegacyRichAI : RichAI { }
    public class LegacyRVOController : RVO.RVOController { }
}

namespace Pathfinding.Examples
{
    public class TurnBasedDoor : MonoBehaviour { }
    public class HexagonTrigger : MonoBehaviour { }
    public class LocalSpaceRichAI : RichAI { }
    public class RVOExampleAgent : MonoBehaviour { }
    public class ManualRVOAgent : MonoBehaviour { }
    public class LightweightRVO : MonoBehaviour { }
}
