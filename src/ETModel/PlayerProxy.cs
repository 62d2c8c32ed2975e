/*
 * Extension shortcuts that fetch each of the player's four gameplay components by type, returning
 * whatever GetComponent returns. Main adds all four when it creates the player, so they are
 * available from App_Start on.
 */
namespace ETModel
{
    public static class PlayerProxy
    {
        public static PlayerModel GetModel(this Player player)
        {
            return player.GetComponent<PlayerModel>();
        }

        public static PlayerSensor GetSensor(this Player player)
        {
            return player.GetComponent<PlayerSensor>();
        }

        public static PlayerTracker GetTracker(this Player player)
        {
            return player.GetComponent<PlayerTracker>();
        }

        public static PlayerTimer GetTimer(this Player player)
        {
            return player.GetComponent<PlayerTimer>();
        }
    }
}
