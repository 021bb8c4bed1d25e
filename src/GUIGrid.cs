/*
 * Places immediate-mode GUI controls on a grid of 14 columns by 10 rows covering the screen. Cell
 * size is the integer screen size divided by those counts. It is worked out once, on first use, so
 * a later change in resolution is not picked up. For example, on a 1280x720 screen a cell is 91x72
 * pixels, and Button(2, 1) starts at x 182, y 72.
 */
using UnityEngine;

public static class GUIGrid
{
	private const int Rows = 10;
	private const int Columns = 14;
	private static int cellWidth = 0;
	private static int cellHeight = 0;
	
	static GUIGrid()
	{
		cellWidth = Screen.width / Columns;
		cellHeight = Screen.height / Rows;
	}
	
	public static bool Button(int column, int row, string label)
	{
		return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}
	
	/// <summary>
	/// width and height are counted in cells, so Button(0, 0, 2, 1, label) spans two columns.
	/// </summary>
	public static bool Button(int column, int row, int width, int height, string label)
	{
		return GUI.Button(new Rect(cellWidth * column, cellHeight * row, cellWidth * width, cellHeight * height), label);
	}
	
	public static bool RepeatButton(int column, int row, string label)
	{
		return GUI.RepeatButton(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}
	
	public static void Box(int column, int row, string label)
	{
		GUI.Box(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}
	
	public static void Box(int column, int row, int width, int height, string label)
	{
		GUI.Box(new Rect(cellWidth * column, cellHeight * row, cellWidth * width, cellHeight * height), label);
	}
	
	public static string TextField(int column, int row, string label)
	{
		return GUI.TextField(new Rect(cellWidth * column, cellHeight * row, cellWidth, cellHeight), label);
	}
}
