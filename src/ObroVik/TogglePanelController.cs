/*
 * Turns a UI toggle change into a named debug parameter. The parameter name is the GameObject's
 * name with "TogglePanel" removed, and the value is the text "True" or "False". Every run
 * lifecycle override is empty.
 */
using UnityEngine.UI;
using UnityEngine; 

namespace ObroVik
{
	public class TogglePanelController : TTBehaviour
	{
                

		//------------------------------------------------------------------
		override public void OnRunEnter()
		{
            

		}

		//------------------------------------------------------------------
		override public void OnRunStart()
		{
            

		}
		//------------------------------------------------------------------
		override public void OnRunEnd()
		{
            
		}
		//------------------------------------------------------------------
		override public void OnRunExit()
		{
            
		}
		//------------------------------------------------------------------
		override public void OnRunPause()
		{
            
		}
		//------------------------------------------------------------------
		override public void OnRunResume()
		{
            
		}

		override public void OnRunContinue() {
			
		}

		//------------------------------------------------------------------
		override public void OnRunLose()
		{
			
		}
		//------------------------------------------------------------------
		override public void OnRunStartSwitchLevel()
		{
			
		}
		//------------------------------------------------------------------
		override public void OnRunEndSwitchLevel()
		{
			
		}

		public void ToggleValueChanged(bool value) {

			// Example: an object named "GodModeTogglePanel" gives "GodMode". Replace removes every
			// occurrence, and a name without the substring is used unchanged.
			string paramName = gameObject.name.Replace("TogglePanel", string.Empty);
			string paramValue = value ? "True" : "False";

			// When debugManager is not available, the change is dropped without error.
			if (debugManager) {
				debugManager.SetParam(paramName, paramValue);
			}

		}
	}
}
