/// <summary>
/// LevelSelect uses this namespace; nothing in it is used.
/// </summary>
namespace rendalor
{
}
