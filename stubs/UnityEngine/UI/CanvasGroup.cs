// Stand-in for the Unity engine: CanvasGroup, plain state (alpha, interactable, blocksRaycasts)
// that the game sets and reads back.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        float alphaValue = 1f;
        public float alpha { get { return alphaValue; } set { alphaValue = Mathf.Clamp01(value); } }
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
