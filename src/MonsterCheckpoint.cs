using UnityEngine;

/// <summary>
/// Marks a patrol point; MonsterController and MonsterController2 send their target to these in
/// turn. A monster that walks into the point's trigger is sent on to its next point.
/// </summary>
public class MonsterCheckpoint : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<MonsterController>())
            other.GetComponent<MonsterController>().ChangeCheckpoint();

        if (other.GetComponent<MonsterController2>())
            other.GetComponent<MonsterController2>().ChangeCheckpoint();
    }
}
