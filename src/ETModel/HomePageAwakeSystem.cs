/*
 * Forwards the framework's awake call for a HomePage to its Awake method.
 */
namespace ETModel
{
	[ObjectSystem]
	public class HomePageAwakeSystem : AwakeSystem<HomePage>
	{
		public override void Awake(HomePage self)
		{
			self.Awake();
		}
	}
}
