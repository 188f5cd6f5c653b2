/// <summary>
/// The namespace that BathUIController imports; nothing in it is used.
/// </summary>
namespace Define
{
}
