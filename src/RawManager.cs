/*
 * Draws a grid of debug buttons that rebuild game data from tab-separated source tables. Each
 * import branch reads one TSV file under Assets/Res/Raw into a jagged string array through
 * FileManager.GetMatrixFromTSVFile and passes it to the matching loader on the shared
 * GameData.instance, so every import goes through the same singleton. Row 0 holds race content,
 * row 1 car content, and row 2 translations, shop, levels, names, difficulties and credits. The
 * first column of rows 0 and 1 holds the clear actions for races and cars.
 */
using UnityEngine;

public class RawManager
{
    /// <summary>
    /// Lays buttons out relative to a top-left cell: each button adds its own column offset to
    /// startColumn and its row offset to startRow. For example, passing (2, 3) puts "Clear races"
    /// at cell (2, 3) and "Get parts" at cell (11, 4).
    /// </summary>
    public static void DrawDebugButtons(int startColumn, int startRow)
    {
        // Each if-block runs its action only in the call where its GUIGrid.Button returns true, so
        // imports happen on demand and the method does nothing else in other calls.
        if (GUIGrid.Button(startColumn, startRow + 0, "Clear races"))
        {
            GameData.instance.ClearRaces();
        }
        if (GUIGrid.Button(startColumn + 1, startRow + 0, "Get influence\nfrom raw"))
        {
            // The jagged array is passed on unchanged, so any parsing or validation of its rows
            // and columns is up to the GameData loader that receives it.
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/ladderraces.tsv");
            GameData.instance.LoadInfluenceRacesFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 2, startRow + 0, "Get boss\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/boss.tsv");
            GameData.instance.LoadBossFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 3, startRow + 0, "Get daily\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/daily.tsv");
            GameData.instance.LoadDailyRacesFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 4, startRow + 0, "Get zone\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/zone.tsv");
            GameData.instance.LoadZoneFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 5, startRow + 0, "Get mod\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/modraces.tsv");
            GameData.instance.LoadModifiedFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 6, startRow + 0, "Get master\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/master.tsv");
            GameData.instance.LoadMasterFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 7, startRow + 0, "Get limit\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/limitedraces.tsv");
            GameData.instance.LoadLimitedFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 8, startRow + 0, "Get mapinfo\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/mapinfo.tsv");
            GameData.instance.LoadMapInfo(data);
        }

        // Row 1 spans ten columns, from startColumn to startColumn + 9, which is one more than row
        // 0.
        if (GUIGrid.Button(startColumn, startRow + 1, "Clear cars"))
        {
            GameData.instance.ClearCars();
        }
        if (GUIGrid.Button(startColumn + 1, startRow + 1, "Get colors\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/colors.tsv");
            GameData.instance.LoadColorsFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 2, startRow + 1, "Load cars\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/cars.tsv");
            GameData.instance.LoadCarsFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 3, startRow + 1, "Load manu\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/manu.tsv");
            GameData.instance.LoadManufacturersFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 4, startRow + 1, "Load upg\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/upgrades.tsv");
            GameData.instance.LoadUpgradesFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 5, startRow + 1, "Load dec\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/decals.tsv");
            GameData.instance.LoadDecalsFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 6, startRow + 1, "Connect dec\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/cardecals.tsv");
            GameData.instance.LoadDecalConnectionsFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 7, startRow + 1, "Connect col\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/carcolors.tsv");
            GameData.instance.LoadColorConnectionsFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 8, startRow + 1, "Get eng\nfrom raw"))
        {
            // One click imports two tables in order, engine data first and then gear data, and
            // reuses the same local for the second matrix.
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/engine.tsv");
            GameData.instance.LoadEngine(data);
            data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/gears.tsv");
            GameData.instance.LoadGears(data);
        }
        if (GUIGrid.Button(startColumn + 9, startRow + 1, "Get parts\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/partgroups.tsv");
            GameData.instance.LoadPartGroupsFromRaw(data);
        }

        if (GUIGrid.Button(startColumn + 0, startRow + 2, "Save tl\nfrom raw"))
        {
            // Unlike the other import buttons, this one reads no TSV here and passes no matrix to
            // the call.
            FileManager.CreateTranslationFromRaw();
        }
        if (GUIGrid.Button(startColumn + 1, startRow + 2, "Save shop\nfrom raw"))
        {
            // Starter packs are loaded before the main shop table within the same click, so both
            // parts of the shop data are refreshed together.
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/shopstarterpacks.tsv");
            GameData.instance.LoadStarterPacksFromRaw(data);
            data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/shop.tsv");
            GameData.instance.LoadShopFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 2, startRow + 2, "Get level\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/levels.tsv");
            GameData.instance.LoadLevelsFromRaw(data);
        }
        if (GUIGrid.Button(startColumn + 3, startRow + 2, "Get names\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/names.tsv");
            GameData.instance.LoadNames(data);
        }
        if (GUIGrid.Button(startColumn + 4, startRow + 2, "Get diff\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/diff.tsv");
            GameData.instance.LoadDifficulties(data);
        }
        if (GUIGrid.Button(startColumn + 5, startRow + 2, "Get credits\nfrom raw"))
        {
            string[][] data = FileManager.GetMatrixFromTSVFile("Assets/Res/Raw/credits.tsv");
            GameData.instance.LoadCredits(data);
        }
    }
}
