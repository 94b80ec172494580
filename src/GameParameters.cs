/// <summary>
/// Game state shared by the scripts; the player takes no input while playerDead is true.
/// </summary>
public static class GameParameters
{
    public static bool playerDead;
}
