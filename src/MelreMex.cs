// First.cs names this namespace; nothing from it is used.
namespace MelreMex
{
}
