namespace ETModel
{
    /// <summary>
    /// The player entity; its model, sensor, tracker and timer are added as components.
    /// </summary>
    public sealed class Player : Entity
    {
    }

    public static class PlayerFactory
    {
        public static Player Create(long id)
        {
            return new Player { Id = id };
        }
    }
}
