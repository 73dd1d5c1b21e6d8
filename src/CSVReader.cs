/*
 * Loads localization strings from a CSV text asset. SplitCsvGrid breaks the text into lines,
 * parses each with SplitCsvLine and returns cells as grid[column, row]; ReadData then copies
 * columns 1 to 46 of rows 1 to 12 into the first 12 entries of localizationTool.loclaizationItems,
 * one row per entry, in a fixed field order.
 */
using System;
using UnityEngine;


using System.Linq;
using System.Text.RegularExpressions;

public class CSVReader : MonoBehaviour
{
    public TextAsset csvFile;
    /// <summary>
    /// Its loclaizationItems must have at least 12 entries.
    /// </summary>
    public LocalizationTool localizationTool;


    /// <summary>
    /// Throws IndexOutOfRangeException unless the file has at least 12 lines and its widest line at
    /// least 46 fields; row 0 and column 0 are never read, and cells missing from a shorter line
    /// are copied as null.
    /// </summary>
    public void ReadData()
    {
        string[,] grid = SplitCsvGrid(csvFile.text);

        for(int i=0;i<12;i++)
        {
            // The column cursor restarts at 1 for each row, tying each field to a fixed column by
            // its place in this sequence; reordering or inserting a line here shifts every later
            // field.
            int index = 1;

             localizationTool.loclaizationItems[i].Q1 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].Q1_A1 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].Q1_A2 =grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].Q2 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].Q2_A1 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].Q2_A2 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].Q3 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].Q3_A1 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].HINT_1 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].HINT_2 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].QUIT_Q = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].QUIT_OK = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].QUIT_CANCEL = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].RESET_Q = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].RESET_OK = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].RESET_CANCEL = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BUTTON_RESET = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BUTTON_NEWGAME = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BUTTON_CONTINUE = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BUTTON_GRAPHIC = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].GRAPHIC_LOW = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].GRAPHIC_MED = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].GRAPHIC_HIGH = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BUTTON_SOUND = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BUTTON_LANGUAGE = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_KOREAN = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_JAPANESE =grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_ENGLISH = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_FRENCH = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_GERMAN = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_DUTCH = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_SPANISH = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_PORTUGUESE = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_ITALIAN = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_RUSSIAN = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_CHINESE_T = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].LAN_CHINESE_S = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BUTTON_QUIT = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BUTTON_QUIT_MenuMode =grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BOYROOM_BED_TEXT1 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BOYROOM_BED_CHANGED_TEXT1 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].BOYROOM_BED_CHANGED_TEXT2 = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].RATE_TITLE = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].RATE_MSG = grid[index,i+1];
             index ++;
             localizationTool.loclaizationItems[i].RATE_RATEBTN = grid[index,i+1];
             index ++;
             // Column 46 is the last one read.
             localizationTool.loclaizationItems[i].RATE_POSTPONEBTN = grid[index,i+1];
            
        }
    }


    /// <summary>
    /// Makes two passes, splitting each line twice: one finds the widest line's field count, the
    /// other fills the grid.
    /// </summary>
    public static string[,] SplitCsvGrid(string csvText)
    {
        // Indexing the one-character string yields the newline char, so only LF splits lines; a
        // carriage return left at a line end is kept out of unquoted fields by the regex.
        string[] lines = csvText.Split("\n"[0]);

        // Determine total width & height of our grid.
        int width = 0;
        for (var line = 0; line < lines.Length; line++) {
            string[] row = SplitCsvLine(lines[line]);
            width = Mathf.Max(width, row.Length);
        }

        // Creates new 2D string grid to output to.
        string[,] outputGrid = new string[width + 1, lines.Length + 1];
        // The grid has one spare null column and row beyond the data; for example, 13 lines whose
        // widest has 47 fields give a 48 by 14 grid, and cells past a line's own fields stay null.
        for (int y = 0; y < lines.Length; y++) {
            string[] row = SplitCsvLine(lines[y]);
            for (int x = 0; x < row.Length; x++) {
                // Quoted fields come back from SplitCsvLine with escaped quotes still doubled.
                outputGrid[x, y] = row[x];

                // Replaces doubled quotes with single quotes.
                outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
            }
        }

        return outputGrid;
    }

    // splits a CSV row 
    public static string[] SplitCsvLine(string line) {
        // Each match is one field plus an optional comma; under ExplicitCapture the named group x
        // is Groups[1] and holds an empty field found by lookahead before a comma or line break,
        // the text inside quotes, or an unquoted run. Example: a,"b ""c""",,d yields a, b ""c"",
        // an empty string, and d.
        return (from Match m in Regex.Matches(line, 
            @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
            RegexOptions.ExplicitCapture)select m.Groups[1].Value).ToArray();
    }

}
