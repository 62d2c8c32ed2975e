/*
 * Counts down the local player's remaining Duration each frame while running. Start enables it,
 * and Update subtracts the frame time from the PlayerModel of Main.Get().Self. Once Duration
 * reaches zero or below, Update stops the timer and fires OnTimeUp once. Duration must be set
 * before Start, and Stop pauses without resetting it.
 */
using UnityEngine;
using System;

namespace ETModel
{
    [ObjectSystem]
    public class PlayerTimerAwakeSystem : AwakeSystem<PlayerTimer>
    {
        public override void Awake(PlayerTimer self)
        {
            self.Awake();
        }
    }

    [ObjectSystem]
    public class PlayerTimerDestroySystem : DestroySystem<PlayerTimer>
    {
        public override void Destroy(PlayerTimer self)
        {
            self.Destroy();
        }
    }

    [ObjectSystem]
    public class PlayerTimerUpdateSystem : UpdateSystem<PlayerTimer>
    {
        public override void Update(PlayerTimer self)
        {
            self.Update();
        }
    }

    public class PlayerTimer : Component
    {
        public Action OnTimeUp;

        private bool Runable;

        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Update()
        {
            if(!Runable)
            {
                return;
            }

            // Reads the model of Main's player, not of the entity this timer is attached to.
            // Example: Duration 0.01 with deltaTime 0.0167 stores -0.0067, so the saved value can
            // end slightly negative.
            var duration = PlayerProxy.GetModel(Main.Get().Self).Duration;
            duration -= Time.deltaTime;
            PlayerProxy.GetModel(Main.Get().Self).Duration = duration;
            if(duration <= 0)
            {
                Runable = false;
                OnTimeUp?.Invoke();
            }
        }

        public void Start()
        {
            Runable = true;
        }

        public void Stop()
        {
            Runable = false;
        }
    }
}
