// Stand-in for the Unity engine's navigation: NavMeshAgent, named only by the typeof table in
// src/TalvoRia/SafeRemoveComponent/Dependencies.cs.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour { }
}
