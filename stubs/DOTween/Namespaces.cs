// Stand-in for two DOTween (Demigiant) namespaces the game imports without using anything from
// them; a namespace only exists in an assembly through a type in it.
namespace DG.Tweening.Plugins.Core.PathCore
{
	class NamespaceMarker
	{
	}
}

namespace DG.Tweening.Plugins.Options
{
	class NamespaceMarker
	{
	}
}
