// The namespace IItemAnimation.cs imports; it holds no type that this assembly uses.
namespace TalmeRen.Utilities.Entity
{
}
