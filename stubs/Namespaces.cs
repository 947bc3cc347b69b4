// Stand-ins for two Unity assets whose namespaces list_game.cs names but whose members it never
// calls. A namespace that holds no type does not reach another assembly, so each holds one
// placeholder that nothing uses.
namespace DG.Tweening
{
    internal class Placeholder
    {
    }
}

namespace CarterGames.Assets.SaveManager
{
    internal class Placeholder
    {
    }
}
