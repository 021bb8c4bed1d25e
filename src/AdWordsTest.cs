/*
 * Shows debug buttons in grid column 0. One initialises the AdWords plugin and the others report
 * purchase events named by amount. Each button acts only on the GUI pass in which it is clicked.
 */
using UnityEngine;

public class AdWordsTest : MonoBehaviour
{
	private void OnGUI()
	{
		if (GUIGrid.Button(0, 0, "Init"))
		{
			GoogleAdWordsPlugin.Init();	
		}
		
		if (GUIGrid.Button(0, 1, "Purchase 3"))
		{
			GoogleAdWordsPlugin.ReportEvent("purchase3");	
		}
		
		if (GUIGrid.Button(0, 2, "Purchase 5"))
		{
			GoogleAdWordsPlugin.ReportEvent("purchase5");	
		}
		
		if (GUIGrid.Button(0, 3, "Purchase 10"))
		{
			GoogleAdWordsPlugin.ReportEvent("purchase10");	
		}
		
		if (GUIGrid.Button(0, 4, "Purchase 20"))
		{
			GoogleAdWordsPlugin.ReportEvent("purchase20");	
		}
		
		if (GUIGrid.Button(0, 5, "Purchase 60"))
		{
			GoogleAdWordsPlugin.ReportEvent("purchase60");	
		}
		
		if (GUIGrid.Button(0, 6, "Purchase 100"))
		{
			GoogleAdWordsPlugin.ReportEvent("purchase100");	
		}
	}
}
