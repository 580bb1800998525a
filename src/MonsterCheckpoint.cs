using UnityEngine;

/// <summary>
/// Marks a patrol point; MonsterController and MonsterController2 send their target to these in
/// turn.
/// </summary>
public class MonsterCheckpoint : MonoBehaviour
{
}
