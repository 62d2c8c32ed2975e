/*
 * Makes the main camera follow the target vertically each frame while running, with x fixed at 0
 * and z at -30. The camera sits 1.8 below the target but never lower than a margin above the
 * LevelBuilder's control line. The margin is 4 in Mission mode and 5 otherwise, chosen by SetMode.
 * Reset moves the camera back to the origin.
 */
using UnityEngine;

namespace ETModel
{
    [ObjectSystem]
    public class PlayerTrackerAwakeSystem : AwakeSystem<PlayerTracker>
    {
        public override void Awake(PlayerTracker self)
        {
            self.Awake();
        }
    }

    [ObjectSystem]
    public class PlayerTrackerDestroySystem : DestroySystem<PlayerTracker>
    {
        public override void Destroy(PlayerTracker self)
        {
            self.Destroy();
        }
    }

    [ObjectSystem]
    public class PlayerTrackerUpdateSystem : UpdateSystem<PlayerTracker>
    {
        public override void Update(PlayerTracker self)
        {
            self.Update();
        }
    }
    public class PlayerTracker : Component
    {
        private bool Runable;
        private GameMode Mode;
        public GameObject Target { get; set; }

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

            if(Target != null)
            {
                Transform camTrans = Camera.main.transform;
                Vector3 camPos = camTrans.position;
                Vector3 playerPos = Target.transform.position;
                // With deltaTime near 0.016 the factor is about 16, which Vector3.Lerp clamps to
                // 1, so whenever deltaTime is at least 0.001 the result is the target position
                // itself rather than a smoothed step.
                Vector3 finalPos = Vector3.Lerp(camPos, playerPos, Time.deltaTime * 1000f);
                
                finalPos.x = 0;
                finalPos.y -= 1.8f;
                finalPos.z = -30f;

                var controlLinePos = Game.Scene.GetComponent<LevelBuilder>().ControlLinePos;
                var mid = Mode == GameMode.Mission ? 4 : 5;
                // Example: with the control line at y = 10 in Normal mode the floor is 15, so a
                // target at y = 12 gives 10.2, which is raised to 15.
                if (finalPos.y < controlLinePos.y + mid)
                {
                    finalPos.y = controlLinePos.y + mid;
                }
                
                camTrans.position = finalPos;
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

        public void Reset()
        {
            Camera.main.transform.position = Vector3.zero;
        }

        public void SetMode(GameMode mode)
        {
            Mode = mode;
        }
    }
}
