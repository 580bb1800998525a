// Stand-in for Unity's Post-processing Stack v1 (UnityEngine.PostProcessing): PostProcessingBehaviour,
// named only by the typeof table in src/TalvoRia/SafeRemoveComponent/Dependencies.cs; empty.
namespace UnityEngine.PostProcessing
{
    public class PostProcessingBehaviour : MonoBehaviour { }
}
