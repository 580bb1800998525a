// Stand-in for the SSAO Pro asset package: the ambient occlusion effect's sample count, a plain
// field (the effect itself is rendering).
using UnityEngine;

public class SSAOPro : MonoBehaviour
{
    public enum SampleCount { Low = 1, Medium, High }

    public SampleCount Samples = SampleCount.Medium;
}
