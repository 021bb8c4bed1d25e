/*
 * Drives a debug scene. Global is initialised in Awake, with LateInit in Start after every Awake
 * has run. OnGUI shows buttons for GameData save and load, a PseudoStack check, a stat-bar check
 * and raw debug buttons. It also has a slider whose value is passed through
 * Helper.GetInwardTaperedValue. Each frame, Update converts the inspector-set step into a boss
 * index, a step within that boss, and that boss's step count.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rawr
{
	public string baw = "RAWR";
}

public class Test : MonoBehaviour
{
	public PlayerCar car;
	
	public ChangeableStatDisplay statDisplay;
	public ChangeableStatDisplay statDisplay2;
	
	public Font font;
	
	public Animation anim;
	private AnimationClip clip;
	
	public Transform cube;
	
	void Awake()
	{
		Global.Init();
	}
	
	void Start()
	{
		Global.LateInit();
	}
	
	public int step = 0;
	public int boss = 0;
	public int bossStep = 0;
	public int bossSteps = 0;
	
	/// <summary>
	/// bossStepTotals holds the running sums of bossStepCounts (2, 2+2, 4+2, 6+3), so a change to
	/// one array must be matched in the other.
	/// </summary>
	private int[] bossStepCounts = {2, 2, 2, 3};
	private int[] bossStepTotals = {2, 4, 6, 9};
	
	public int CurrentBoss
	{
		get
		{
			int greatestBoss = bossStepTotals.Length - 1;

			// Counts down from the last boss while the previous boss's total still exceeds step.
			// For step 5: totals[2]=6 > 5 drops to boss 2, then totals[1]=4 is not above 5, so the
			// result is 2. Any step of 6 or more stays at boss 3.
			for (int i = step;greatestBoss > 0 && bossStepTotals[greatestBoss - 1] > i; greatestBoss--)
			{
			}

			return greatestBoss;
		}
	}
	
	public int CurrentBossStep
	{
		get
		{
			int currentBoss = CurrentBoss;
			if (currentBoss == 0)
			{
				return step;	
			}
			else
			{
				// Counts steps from the start of the current boss, so step 5 in boss 2 gives 5 − 4
				// = 1.
				return step - bossStepTotals[CurrentBoss - 1];
			}
		}
	}
	
	public int CurrentBossSteps
	{
		get
		{
			// For step 5 this is bossStepCounts[2], which is 2.
			return bossStepCounts[CurrentBoss];
		}
	}
	
	private void Method1()
	{
	}
	
	private void Method2()
	{
	}
	
	void Update()
	{
		boss = CurrentBoss;
		bossStep = CurrentBossStep;
		bossSteps = CurrentBossSteps;
	}
	
	private void SerializationCheck()
	{
		Price price = new Price(123, 321);
		
		string saveStr = price.GetSave();
		
		Price pricenew = Price.LoadFrom(saveStr);
	}
	
	private void XMLTest()
	{
		Dictionary<string, string> lang = FileManager.ParseTranslationFile("XML/Translation/en");
	}
	
	private void OnGUI()
	{
		if (GUIGrid.Button(0, 0, "Save"))
		{
			GameData.SaveToXML(false);
		}
		
		if (GUIGrid.Button(1, 0, "Save\nexternal"))
		{
			GameData.SaveToXML(true);	
		}
		
		if (GUIGrid.Button(2, 0, "Load"))
		{
			GameData.LoadFromXML();	
		}
		
		if (GUIGrid.Button(3, 0, "test"))
		{
			PseudoStack<int> stack = new PseudoStack<int>();
			stack.Add(1);
			stack.Add(2);
			stack.Add(3);
			stack.Add(4);
			stack.Add(5);
			stack.Add(6);
			stack.Add(7);
			stack.Add(1);
			// Only the final 1 is removed, leaving 1 through 7.
			stack.RemoveFromEnd(1);
		}
		
		if (GUIGrid.Button(4, 0, "testbar"))
		{
			statDisplay.Set(23, 5);
			statDisplay2.Set(23, 5);
		}
		
		if (GUIGrid.Button(5, 0, "upgrade count test"))
		{
			CarData carData = GameData.instance.cars[0];
		}
		
		if (GUIGrid.Button(6, 0, "rawwr"))
		{
			Object[] rawXmls = Resources.LoadAll("punding_skull 1");
			
			foreach (Object rawXml in rawXmls)
			{
			}
		}
		
		RawManager.DrawDebugButtons(0, 4);
		
		testval = GUI.HorizontalSlider (new Rect (500, 200, 100, 50), testval, 1000, 5000);
		
		GUI.Box(new Rect(500, 300, 100, 50), Helper.GetInwardTaperedValue(testval, 2000, 3500, 3700, 4000, 0.3f).ToString("f2") + "\n" + testval.ToString ("f2"));
	}
	
	float testval;
}
