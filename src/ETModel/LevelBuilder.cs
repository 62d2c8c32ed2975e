/*
 * Builds a level by stacking copies of prototype groups downward from a start point, and moves a
 * control line to the lowest collider after each copy. Awake collects the prototypes under
 * GameRoot/AllGroups. SetMode and SetLevel must be called before Spawn, because Spawn reads them
 * to choose how many groups to build and which ones. Clear destroys the built copies so the next
 * Spawn starts again at the start point.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace ETModel
{
	[ObjectSystem]
	public class LevelBuilderAwakeSystem : AwakeSystem<LevelBuilder>
	{
		public override void Awake(LevelBuilder self)
		{
			self.Awake();
		}
	}

	[ObjectSystem]
	public class LevelBuilderDestroySystem : DestroySystem<LevelBuilder>
	{
		public override void Destroy(LevelBuilder self)
		{
			self.Destroy();
		}
	}

	public class LevelBuilder : Component
	{
		//关卡的数据源
		private List<GameObject> AllGroupProto = new List<GameObject>(); 

		//关卡的所有节点游戏物体
		private List<GameObject> AllGroups = new List<GameObject>();

		//游戏层级节点
		private Transform GameRoot;

		//零界点
		private Transform ControlLine;

		//关卡起点
		private Transform LevelStartPoint;

		//Build element height offset
		private float GroupHOffset = -2.79f;

		/// <summary>
		/// TotalLevel bounds the mission level in Spawn, and SetLevel wraps the level by it when
		/// working out the group count.
		/// </summary>
		int TotalLevel = 20;

		/// <summary>
		/// BaseNums is the largest batch one Spawn builds and the group count for the first level.
		/// </summary>
		int BaseNums = 3;

		//The level step
		private int Index = 0;

		//The game mode
		private GameMode Mode = GameMode.Normal;

		/// <summary>
		/// SelectLevel is zero-based. CurrentNums counts the groups built for this level and
		/// TotalNums is the target for mission mode.
		/// </summary>
		int SelectLevel = 0;
		int CurrentNums = 0;
		int TotalNums = 0;

		public Vector3 ControlLinePos { get { return ControlLine.position; } }

		public void Awake()
		{
			GameRoot = GameObject.Find("GameRoot").transform;

			//prepare the level proto data
			AllGroupProto.Clear();
			Transform all_groups = GameRoot.Find ("AllGroups");
			// Every node the traversal visits becomes a prototype that Spawn can pick.
			Util.Unity.TransformHelper.TraverseTransform (all_groups, (node) => {
				AllGroupProto.Add(node.gameObject);
			});

			ControlLine = GameRoot.Find("ControlLine");
			LevelStartPoint = GameRoot.Find("LevelStartPoint");
		}

		public void Destroy()
		{

		}

		public void SetMode(GameMode mode)
		{
			Log.Debug(mode.ToString());
			Mode = mode;
		}

		//exemple: 1->0, 12->11
		public void SetLevel(int level)
		{
			SelectLevel = level - 1;
			// Level 12 gives SelectLevel 11 and TotalNums 11 * 2 + 3 = 25; level 1 gives 3.
			TotalNums = (SelectLevel % TotalLevel) * 2 + BaseNums;
			CurrentNums = 0;
			Log.Debug (string.Format ("SelectLevel: {0}, CurrentNums: {1}, TotalNums: {2}", SelectLevel, CurrentNums, TotalNums));
		}

		private void Build(GameObject target)
		{
			if (target != null)
			{
				// The control line is hidden while building, so the raycast below does not stop on
				// its own collider.
				Util.Unity.GameObjectHelper.Deactive(ControlLine.gameObject);

				GameObject newobj = UnityEngine.Object.Instantiate(target, GameRoot);
				Util.Unity.GameObjectHelper.Active(newobj);

				// Copies stack downward: the copy at index 2 sits 2 * -2.79 = -5.58 below the
				// start point.
				newobj.transform.localPosition = new Vector3(0, Index * GroupHOffset, 0) + LevelStartPoint.localPosition;
				AllGroups.Add(newobj);
			
				Index++;

				//动态更新零界点的位置
				RaycastHit2D hit = Physics2D.Raycast(new Vector2(0, Int16.MinValue), Vector2.up);

				Vector3 p = GameRoot.InverseTransformPoint(hit.point);
				ControlLine.localPosition = new Vector3(0f, p.y, 0f) + LevelStartPoint.localPosition;

				Util.Unity.GameObjectHelper.Active(ControlLine.gameObject);
			}
			else
			{
				// A null prototype throws instead of being skipped.
				throw new ArgumentOutOfRangeException();
			}
		}

		//每次刷新三个节点，如果是任务模式，则按照关卡设置刷
		public void Spawn()
		{
			if (null != AllGroupProto && AllGroupProto.Count > 0)
			{
				var spawnObjs = new List<GameObject>();
				if (Mode == GameMode.Mission)
				{
					// A SelectLevel above TotalLevel throws.
					if (SelectLevel <= TotalLevel)
					{
						// num is the groups still owed, at most BaseNums.
						int num = Mathf.Min(TotalNums - CurrentNums, BaseNums);
						if (num > 0) {
							for (int i = 0; i < num; ++i) {
								GameObject newGo = null;

								// Random.Range with int arguments excludes its upper bound.
								int random = UnityEngine.Random.Range (0, AllGroupProto.Count);
								// While SelectLevel is below the prototype count, every group in
								// the batch is the prototype at that index; after that, each group
								// is picked at random.
								if (SelectLevel < AllGroupProto.Count) {
									newGo = AllGroupProto [SelectLevel % AllGroupProto.Count];
								} else {
									newGo = AllGroupProto[random];
								}

								spawnObjs.Add(newGo);
							}
						}
							
						Log.Debug(string.Format("CurrentNums: {0}, TotalNums: {1}, num: {2}", CurrentNums, TotalNums, num));
					}
					else
					{
						throw new ArgumentOutOfRangeException();
					}
				}
				else
				{
					// Normal and challenge modes always build BaseNums random groups and never
					// reach an end.
					for (int i = 0; i < BaseNums; ++i)
					{
						int random = UnityEngine.Random.Range(0, AllGroupProto.Count);
						spawnObjs.Add(AllGroupProto[random]);
					}
				}

				if (spawnObjs.Count > 0)
				{
					for (int i = 0; i < spawnObjs.Count; i++)
					{
						Build(spawnObjs[i]);
					}

					// With TotalNums 25, the batches add 3 each until 24, and the last batch adds
					// 1.
					CurrentNums += spawnObjs.Count;
				}
			}
		}

		public void Clear()
		{
			// Index is reset here, but CurrentNums is not; SetLevel resets it.
			AllGroups.ForEach(group => {
				Util.Unity.GameObjectHelper.Destroy(group, 0);
			});
			AllGroups.Clear();
			Index = 0;
		}

		public bool HasEnd()
		{
			if(Mode == GameMode.Mission)
			{
				// Only mission mode can end, once all TotalNums groups are built.
				return CurrentNums >= TotalNums;
			}
			return false;
		}
	}

}
