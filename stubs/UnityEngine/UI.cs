// Stand-in for the Unity engine's UnityEngine.UI namespace: scripts import it but use nothing from it.
namespace UnityEngine.UI
{
    internal class NamespacePlaceholder
    {
    }
}
