/*
 * Holds session state as static properties that the game hub and pages share: mode, level, death
 * and revival counters, running flag and challenge duration.
 */
namespace ETModel
{
	//全局数据
	public static class GameData
	{
		//游戏模式
		public static GameMode Mode { get; set; }

		//当前关卡
		public static int Level { get; set; }

		//当前死亡次数
		public static int DeadNum { get; set; }

		//当前复活次数
		public static int RebornedNum { get; set; }

		//当前金币复活次数
		public static int RebornNumWithGold { get; set; }

		//是否允许无限复活
		public static int Max {			
			// Max is 1 when the config enables ads and int.MaxValue otherwise.
			get{ return Main.Get().Config.Ads ? 1: int.MaxValue; }
		}

		//是否在运行
		public static bool IsRunning { get; set; }

		//挑战开始后起计算以秒计的时间
		public static float Duration { get; set; }
	}
}
