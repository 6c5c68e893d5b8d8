// Stand-in for DOTween (DG.Tweening): the game only imports DG.Tweening.Plugins and uses none of it.
namespace DG.Tweening.Plugins
{
    /// <summary>A namespace exists once it holds a type.</summary>
    public static class PluginsNamespace { }
}
