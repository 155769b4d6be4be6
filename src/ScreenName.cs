/// <summary>
/// Screens that UserInterface switches between; each value is an index into its screens array.
/// </summary>
public enum ScreenName
{
    Titlescreen = 0,
    Garage,
    Game
}
