/// <summary>
/// Holds one static, program-wide integer, lifeTime, which starts at 180.
/// </summary>
public static class GameData
{
    public static int lifeTime = 180;
}
