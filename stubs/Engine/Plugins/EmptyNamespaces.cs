// Stand-in for namespaces of plug-ins the scripts import but use nothing from (MaterialUI, HTC Vive utility, HQ FPS, Unity's UI, scene management and analytics). A C# namespace exists only if it holds a type, so each holds one internal placeholder.
namespace MaterialUI
{
    // Placeholder: makes the namespace exist for `using MaterialUI;`.
    internal class NamespacePlaceholder { }
}

namespace HTC.UnityPlugin.Utility
{
    // Placeholder: makes the namespace exist for `using HTC.UnityPlugin.Utility;`.
    internal class NamespacePlaceholder { }
}

namespace HQFPSActor
{
    // Placeholder: makes the namespace exist for `using HQFPSActor;`.
    internal class NamespacePlaceholder { }
}

namespace UnityEngine.UI
{
    // Placeholder: makes the namespace exist for `using UnityEngine.UI;`.
    internal class NamespacePlaceholder { }
}

namespace UnityEngine.SceneManagement
{
    // Placeholder: makes the namespace exist for `using UnityEngine.SceneManagement;`.
    internal class NamespacePlaceholder { }
}

namespace UnityEngine.Analytics
{
    // Placeholder: makes the namespace exist for `using UnityEngine.Analytics;`.
    internal class NamespacePlaceholder { }
}
