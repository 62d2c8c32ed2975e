/*
 * Three game modes; declared without values, they number 0, 1 and 2.
 */
namespace ETModel
{
    //游戏模式
    public enum GameMode
    {
        Normal,
        Challenge,
        Mission,
    }
}
