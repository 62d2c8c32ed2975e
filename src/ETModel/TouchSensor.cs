/*
 * Reports taps on blocks. On each frame in which mouse button 0 goes down, it casts a 2D ray from
 * the main camera through the pointer against the Block layer. It passes the hit object to
 * OnTouch, and a miss does nothing.
 */
using System;
using Util.Unity;
using UnityEngine;

namespace ETModel
{
    [ObjectSystem]
    public class TouchSensorAwakeSystem : AwakeSystem<TouchSensor>
    {
        public override void Awake(TouchSensor self)
        {
            self.Awake();
        }
    }

    [ObjectSystem]
    public class TouchSensorDestroySystem : DestroySystem<TouchSensor>
    {
        public override void Destroy(TouchSensor self)
        {
            self.Destroy();
        }
    }

    [ObjectSystem]
    public class TouchSensorUpdateSystem : UpdateSystem<TouchSensor>
    {
        public override void Update(TouchSensor self)
        {
            self.Update();
        }
    }
    public class TouchSensor : Component
    {
        public Action<GameObject> OnTouch;

        public void Awake()
        {
        }

        public void Destroy()
        {
        }

        public void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                var mousePos = Input.mousePosition;
                Ray ray = Camera.main.ScreenPointToRay(new Vector3(mousePos.x, mousePos.y, 0));
                // Only the first collider along the ray counts, so a block in front of another
                // takes the tap.
                RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, float.PositiveInfinity, LayerMaskHelper.NameToLayer("Block"));
                if (hit.collider != null)
                {
                    var trans = hit.transform;
                    if(trans != null)
                    {
                        OnTouch?.Invoke(trans.gameObject);
                    }
                }
            }
        }
    }
}
