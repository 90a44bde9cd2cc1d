// Stand-in for the PlayFab, Prime31 and UnityEngine.Events namespaces: the source imports them but uses none of their types.
// A namespace exists in C# only if it holds a type, so each gets one internal placeholder class.
namespace PlayFab
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace PlayFab.ClientModels
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace Prime31
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.Events
{
	internal static class NamespacePlaceholder
	{
	}
}
