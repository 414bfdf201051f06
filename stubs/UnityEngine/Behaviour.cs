// Stand-in for UnityEngine.Behaviour (Unity 4 engine): a component that can be switched on and
// off; switching runs OnEnable/OnDisable when its object is active.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
					return;
				enabledFlag = value;
				EngineLoop.Refresh(this);
			}
		}

		internal override bool IsEnabled() { return enabledFlag; }
	}
}
