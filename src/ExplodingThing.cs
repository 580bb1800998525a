/*
 * Breaks an object apart in stages. Each SetDestroy call counts one hit and, while the count is
 * below pools, releases one list of pieces. Released pieces get physics and a push. After 4 s they
 * are slowed and lose their colliders, and after 6 s they are destroyed. The last stage calls
 * FinalImpact, which can remove the object's collider, call RefreshGraph on an AI_RefreshGrid
 * component, and enable a wall's AudioSource.
 */
using System.Collections.Generic;

using UnityEngine;

public class ExplodingThing : MonoBehaviour
{
    public bool disableColliderOnDestroy;
    public bool isWall;
    int hitCount;

    /// <summary>
    /// Number of stages used; the branches below cover three.
    /// </summary>
    public int pools = 3;

    [Header("Pools")]
    public List<GameObject> poolForFirstHit = new List<GameObject>();
    public List<GameObject> poolForSecondtHit = new List<GameObject>();
    public List<GameObject> poolForThirdHit = new List<GameObject>();

    List<Rigidbody> rigidbodiesFirst = new List<Rigidbody>();
    List<Rigidbody> rigidbodiesSecond = new List<Rigidbody>();
    List<Rigidbody> rigidbodiesThird = new List<Rigidbody>();

    //first - 1, second - 2, third - 3

    public void SetDestroy()
    {
        ActiveRigidbody();
    }

    void ActiveRigidbody()
    {
        // Example with pools 2: hit 0 releases the first list, hit 1 releases the second and calls
        // FinalImpact, and hit 2 and later only raise the count. With pools above 3, hits past the
        // third match no branch.
        if(hitCount <= pools - 1)
        {
            if (hitCount == 0)
            {
                // The first hit swaps child 0 for child 1, so the object needs at least two
                // children.
                transform.GetChild(0).gameObject.SetActive(false);
                transform.GetChild(1).gameObject.SetActive(true);

                ActiveGravity(poolForFirstHit, 1);

                Invoke("DisableRigidbodyFirst", 4f);
                Invoke("DestroyFirst", 6f);

                if (hitCount == pools - 1)
                    FinalImpact();
            }
            else if (hitCount == 1)
            {
                ActiveGravity(poolForSecondtHit, 2);

                Invoke("DisableRigidbodySecond", 4f);
                Invoke("DestroySecond", 6f);

                if (hitCount == pools - 1)
                    FinalImpact();
            }
            else if (hitCount == 2)
            {
                // The third stage calls FinalImpact whatever value pools holds.
                ActiveGravity(poolForThirdHit, 3);

                Invoke("DisableRigidbodyThird", 4f);
                Invoke("DestroyThird", 6f);

                FinalImpact();
            }
        }

        // The count is raised on every call, including calls past the last stage.
        hitCount++;
    }

    void FinalImpact()
    {
        if (disableColliderOnDestroy)
            Destroy(GetComponent<Collider>());

        if (GetComponent<AI_RefreshGrid>())
            GetComponent<AI_RefreshGrid>().RefreshGraph();

        if (isWall)
            if (GetComponent<AudioSource>())
                GetComponent<AudioSource>().enabled = true;
    }

    /// <summary>
    /// Stores each non-null element's Rigidbody in the list for its stage, so the delayed disable
    /// and destroy calls can reach it. Each body is then made non-kinematic and given gravity.
    /// </summary>
    void ActiveGravity(List<GameObject> elements, int pool)
    {
        foreach (GameObject element in elements)
        {
            if (element != null)
            {
                Rigidbody item = element.GetComponent<Rigidbody>();
                if (pool == 1)
                {
                    rigidbodiesFirst.Add(item);
                }
                if (pool == 2)
                {
                    rigidbodiesSecond.Add(item);
                }
                else if (pool == 3)
                {
                    rigidbodiesThird.Add(item);
                }

                item.isKinematic = false;
                item.useGravity = true;
                // Applied with the default force mode, along world negative z.
                item.AddForce(-Vector3.forward * 40f);
            }
        }
    }

    void DisableRigidbodyFirst()
    {
        foreach (Rigidbody item in rigidbodiesFirst)
        {
            item.drag = 10;
            item.GetComponent<Collider>().enabled = false;
        }
    }
    void DisableRigidbodySecond()
    {
        foreach (Rigidbody item in rigidbodiesSecond)
        {
            item.drag = 10;
            item.GetComponent<Collider>().enabled = false;
        }
    }
    void DisableRigidbodyThird()
    {
        foreach (Rigidbody item in rigidbodiesThird)
        {
            item.drag = 10;
            item.GetComponent<Collider>().enabled = false;
        }
    }

    void DestroyFirst()
    {
        foreach (Rigidbody item in rigidbodiesFirst)
        {
            Destroy(item.gameObject);
        }
    }
    void DestroySecond()
    {
        foreach (Rigidbody item in rigidbodiesSecond)
        {
            Destroy(item.gameObject);
        }
    }
    void DestroyThird()
    {
        foreach (Rigidbody item in rigidbodiesThird)
        {
            Destroy(item.gameObject);
        }
    }
}
