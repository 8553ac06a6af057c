/*
 * Abstract scene type that only forwards Awake to SceneBase.
 */
namespace Galletor.Hunter.View
{
	public abstract class BasicScene : SceneBase
	{
		protected BasicScene()
		{
			
		}
		
		protected override void Awake()
		{
			base.Awake();
		}
	}
}
