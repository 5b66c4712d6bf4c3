/*
 * Shows a progress bar and a "value/total" label for the previous score against a fixed total of
 * 10. Start finds the label and fill image under the "BG" child and draws the bar once.
 * SetBar(int, int) looks the children up again if they are still null, so it also works when
 * called before Start. isActive is only ever set to false, by StopCount and the run hooks, and
 * FixedUpdate returns at once when it is false.
 */
using UnityEngine.UI;
using UnityEngine; 

namespace ObroVik
{
	public class LevelUnlockProgressBar : TTBehaviour
	{
            
		/// <summary>
		/// Gates FixedUpdate; StartCount leaves it unchanged.
		/// </summary>
		bool isActive = false;

		Text text;
		Image bar;

		//------------------------------------------------------------------
		

        void Start() {
			text = transform.Find("BG").Find("Text").GetComponent<Text>();
			bar = transform.Find("BG").Find("FillPanel").GetComponent<Image>();
			SetBar();
		}

		//------------------------------------------------------------------
		override public void OnRunEnter(){
            
			isActive = false;
		}

		override public void OnRunExit(){
			isActive = false;
		}

        public void StartCount() {
		}

		public void StopCount() {
			isActive = false;
		}

        public void SetBar() {
			// The total is fixed here, so the label reads as "value/10".
			int total = 10;
			int value = scoreManager.PreviousScore;
			
			// Delegates to the overload that does the lookups and the drawing.
			SetBar(value, total);
        } 
        
		public void SetBar(int value, int total) { 
			Debug.Log("Set bar " + value.ToString() + "," + total);
			// Lazy lookups let SetBar run before Start has cached the components.
			if (text == null) {
				text = transform.Find("BG").Find("Text").GetComponent<Text>();
            }
			if (bar == null) { 
				bar = transform.Find("BG").Find("FillPanel").GetComponent<Image>();
			}

			text.text = value.ToString() + "/" + total ; 
			// The cast makes this float division; integer division would give 0 for any value
			// below total. Example: 7 of 10 gives 0.7; Unity clamps fillAmount to the range 0 to
			// 1.
			bar.fillAmount = (float) value / total;
        }

		public void FixedUpdate() { 
			if (!isActive) {
				return;
			}

            
		}

		//------------------------------------------------------------------
		override public void OnRunStart()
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
		//------------------------------------------------------------------
		override public void OnRunEnd()
		{
            
			
		}
		//------------------------------------------------------------------
		override public void OnRunLose()
		{
			
		}

		override public void OnRunContinue() {
			
			isActive = false;
		}

		//------------------------------------------------------------------
		override public void OnRunStartSwitchLevel() {
			
		}
		//------------------------------------------------------------------
		override public void OnRunEndSwitchLevel() {
			
		} 
	}
}
