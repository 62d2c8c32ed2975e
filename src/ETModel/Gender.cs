/*
 * Player gender; Unknown is the default value 0, so an unset field reads Unknown.
 */
namespace ETModel
{
    //性别，随玩家资料一起保存
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }
}
