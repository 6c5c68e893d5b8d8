// Stand-in for MyBox (Unity editor and attribute toolkit): the game only imports the namespace.
namespace MyBox
{
    /// <summary>A namespace exists once it holds a type.</summary>
    public static class MyBoxNamespace { }
}
