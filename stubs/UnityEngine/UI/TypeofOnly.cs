// Stand-in for the Unity engine: UI types that only the typeof table in
// src/TalvoRia/SafeRemoveComponent/Dependencies.cs names (empty components).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Empty: unlike Unity's, none of these masks, scrolls, lays out, scales, raycasts or reads
    /// input.
    /// </summary>
    public class Mask : UIBehaviour { }
    public class RectMask2D : UIBehaviour { }
    public class Scrollbar : Selectable { }
    public class ScrollRect : UIBehaviour { }
    public class AspectRatioFitter : UIBehaviour { }
    public class ContentSizeFitter : UIBehaviour { }
    public abstract class LayoutGroup : UIBehaviour { }
    public class GridLayoutGroup : LayoutGroup { }
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup { }
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class LayoutElement : UIBehaviour { }
    public class CanvasScaler : UIBehaviour { }
    public class GraphicRaycaster : BaseRaycaster { }
}

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour { }
    public abstract class BaseInputModule : UIBehaviour { }
    public abstract class PointerInputModule : BaseInputModule { }
    public class StandaloneInputModule : PointerInputModule { }
    public class TouchInputModule : PointerInputModule { }
    public class PhysicsRaycaster : BaseRaycaster { }
    public class Physics2DRaycaster : PhysicsRaycaster { }
}
