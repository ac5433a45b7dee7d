// Stands in for the HOTween plug-in (Holoville.HOTween): the game imports the namespace but uses nothing from it.
namespace Holoville.HOTween
{
}
