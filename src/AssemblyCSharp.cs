// Platform.cs names this namespace (Unity's default script namespace); nothing of the game lives in it.
namespace AssemblyCSharp
{
}
