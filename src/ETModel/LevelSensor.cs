/*
 * Watches, once a second, whether the player stands on the control line, and reports when it does.
 * Start begins a fresh check coroutine and Stop cancels it. When the check succeeds, isFinished is
 * set and OnFinish fires. HasFinish lets callers read that result later.
 */
using System;
using UnityEngine;
using Util.Unity;

namespace ETModel
{
	[ObjectSystem]
	public class LevelSensorAwakeSystem : AwakeSystem<LevelSensor>
	{
		public override void Awake(LevelSensor self)
		{
			self.Awake();
		}
	}

	[ObjectSystem]
	public class LevelSensorDestroySystem : DestroySystem<LevelSensor>
	{
		public override void Destroy(LevelSensor self)
		{
			self.Destroy();
		}
	}

	//任务模式下条款任务是否完成
	public class LevelSensor : Component
	{
		public Action OnFinish;
		private bool isFinished;
		private Util.Unity.Coroutine Coroutine_CheckIfFinish;

		public void Awake()
		{

		}

		public void Destroy()
		{
			
		}

		public void Start()
		{
			isFinished = false;
			// A new coroutine each time, as Stop's Cancel destroys the old one at the end of the frame.
			Coroutine_CheckIfFinish = CoroutineHelper.Get(DoCheckIfFinish(), null, true, true);
			Coroutine_CheckIfFinish.Run();
		}

		public void Stop()
		{
			// Stop is safe to call before the first Start, when no coroutine exists yet.
			if(Coroutine_CheckIfFinish != null)
			{
				Coroutine_CheckIfFinish.Cancel();
			}
		}

		public bool HasFinish()
		{
			return isFinished;
		}

		public Transform TryDetect()
		{
			Vector3 pos = PlayerProxy.GetModel(Main.Get().Self).Obj.transform.position;
			Vector2 pos2d = new Vector2(pos.x, pos.y);
			// Casts one unit straight down from the player, only against the ControlLine layer;
			// the transform is null when the ray hits nothing.
			return Physics2D.Raycast(pos2d, Vector2.down, 1f, LayerMaskHelper.NameToLayer("ControlLine")).transform;
		}

		public bool CheckIfFinish()
		{
			if(TryDetect() != null)
			{
				return true; //finished
			}
			return false;
		}

		//协程，每一秒运行一次
		private System.Collections.IEnumerator DoCheckIfFinish()
		{
			// The do-while waits one second before the first check.
			do{
				yield return new WaitForSeconds(1f);
			}while(!CheckIfFinish());

			// The flag is set before OnFinish fires, so handlers that call HasFinish already see
			// true.
			isFinished = true;

			//Fire the finish event
			if (OnFinish != null)
			{
				OnFinish();
			}
		}
	}
}
