namespace Uurnog
{
	/// <summary>
	/// Keeps the Uurnog's last action and counts its actions.
	/// </summary>
	public class UurnogModulationSource : ModulationSourceBase
	{
		public enum UurnogAction { ModuleExplosion, BalloonStarted }

		public UurnogAction? lastAction;
		public int actions;

		public void OnUurnogAction(UurnogAction action)
		{
			lastAction = action;
			actions++;
		}
	}
}
