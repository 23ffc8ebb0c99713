// Stand-in for the engine's UI and event system: Graphic, Text, Image, Button, Toggle, ScrollRect and
// EventSystem hold the state the game sets; nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;

        /// <summary>The persistent call of its click (a toggle's change), as the scene wires it: a component and its method.</summary>
        public Component clickTarget;
        public string clickMethod;
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform viewport;
        public RectTransform content;
        public float verticalNormalizedPosition { get; set; } = 1f;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public int pixelDragThreshold { get; set; } = 10;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>LoadScene takes effect at the end of the frame, as in the engine.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }

        public static Scene GetActiveScene() { return new Scene { name = EngineHost.activeScene }; }
    }
}

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
    }
}
