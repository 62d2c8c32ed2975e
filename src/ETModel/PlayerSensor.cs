/*
 * Watches whether the target object still has something beneath it. Start launches a coroutine
 * that checks once per second by casting a ray straight down from the target against the Block and
 * ControlLine layers. The first time nothing is hit, it fires OnDead and the coroutine ends. Stop
 * cancels the running check, and Target must be set before Start because the check throws when
 * Target is null.
 */
using System;
using System.Collections;
using UnityEngine;
using Util.Unity;

namespace ETModel
{
    [ObjectSystem]
    public class PlayerSensorAwakeSystem : AwakeSystem<PlayerSensor>
    {
        public override void Awake(PlayerSensor self)
        {
            self.Awake();
        }
    }

    [ObjectSystem]
    public class PlayerSensorDestroySystem : DestroySystem<PlayerSensor>
    {
        public override void Destroy(PlayerSensor self)
        {
            self.Destroy();
        }
    }
    public class PlayerSensor : Component
    {
        public Action OnDead;

        private Util.Unity.Coroutine Coroutine_CheckIfDead;

        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public GameObject Target { get; set; }

        public void Start()
        {
            // A new coroutine each time: Stop's Cancel destroys the old one's object at the end of
            // the frame, so a Start after Stop in the same frame must not reuse it.
            Coroutine_CheckIfDead = Util.Unity.CoroutineHelper.Get(DoCheckIfDead());
            Coroutine_CheckIfDead.Run();
        }

        /// <summary>
        /// Cancel stops the coroutine and, with the defaults used by CoroutineHelper.Get, destroys
        /// its host object; the field keeps the reference.
        /// </summary>
        public void Stop()
        {
            if(Coroutine_CheckIfDead != null)
            {
                Coroutine_CheckIfDead.Cancel();
            }
        }

        public Transform TryDetect()
        {
            Vector2 pos = new Vector2(Target.transform.position.x, Target.transform.position.y);
            // The mask ORs the two values returned by LayerMaskHelper.NameToLayer, so a hit on
            // either layer counts; the ray has unlimited length and only its first hit is
            // returned.
            RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.down, float.PositiveInfinity, LayerMaskHelper.NameToLayer("Block") | LayerMaskHelper.NameToLayer("ControlLine"));
            return hit.transform;
        }

        public bool CheckIfDead()
        {
            if(Target != null)
            {
                return TryDetect() == null;
            }
            else
            {
                throw new ArgumentNullException("Sensor's target == null");
            }
        }

        /// <summary>
        /// The first check comes one second after Start, and later checks follow every second until
        /// CheckIfDead is true. If Target becomes null meanwhile, the thrown exception ends the
        /// coroutine without calling OnDead.
        /// </summary>
        private IEnumerator DoCheckIfDead()
        {
            do
            {
                yield return new WaitForSeconds(1f);
            }
            while (!CheckIfDead());

            OnDead?.Invoke();
        }
    }
}
