/*
 * Passes a setup string to the debug manager through Save. All of its run lifecycle overrides are
 * empty, so Save is its only behaviour.
 */
namespace ObroVik
{
	/// <summary>
	/// debugManager is not declared in this class, so it comes from TTBehaviour.
	/// </summary>
	public class SavePanelControl : TTBehaviour
	{
                

		//------------------------------------------------------------------
		override public void OnRunEnter() {
			

		}

		//------------------------------------------------------------------
		override public void OnRunStart() {
			

		}
		//------------------------------------------------------------------
		override public void OnRunEnd() {
			
		}
		//------------------------------------------------------------------
		override public void OnRunExit() {
			
		}
		//------------------------------------------------------------------
		override public void OnRunPause() {
			
		}
		//------------------------------------------------------------------
		override public void OnRunResume() {
			
		}

		override public void OnRunContinue() {
			
		}

		//------------------------------------------------------------------
		override public void OnRunLose() {
			
		}
		//------------------------------------------------------------------
		override public void OnRunStartSwitchLevel() {
			
		}
		//------------------------------------------------------------------
		override public void OnRunEndSwitchLevel() {
			
		}

		//------------------------------------------------------------------
		public void Save(string setup) {
			// Passes the string on unchanged; how it is stored depends on debugManager.Save.
			debugManager.Save(setup);
		}
	}
}
