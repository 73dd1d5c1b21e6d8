/*
 * Holds the interface texts per language: LocalizationTool carries an array of LocalizationItem.
 * Each item has one string field per text key: questions with their answers, hints, quit and reset
 * prompts, menu buttons, graphics levels, language names, bedroom texts and the rating prompt.
 */
using UnityEngine;

/// <summary>
/// The interface texts of every language; CSVReader fills one item per language.
/// </summary>
public class LocalizationTool : MonoBehaviour
{
    /// <summary>
    /// Unity saves serialized fields by name, so renaming this field loses the values already set
    /// on the object.
    /// </summary>
    public LocalizationItem[] loclaizationItems;
}

/// <summary>
/// The interface texts of one language, in the column order of the CSV sheet.
/// </summary>
[System.Serializable]
public class LocalizationItem
{
    public string Q1;
    public string Q1_A1;
    public string Q1_A2;
    public string Q2;
    public string Q2_A1;
    public string Q2_A2;
    public string Q3;
    public string Q3_A1;
    public string HINT_1;
    public string HINT_2;
    public string QUIT_Q;
    public string QUIT_OK;
    public string QUIT_CANCEL;
    public string RESET_Q;
    public string RESET_OK;
    public string RESET_CANCEL;
    public string BUTTON_RESET;
    public string BUTTON_NEWGAME;
    public string BUTTON_CONTINUE;
    public string BUTTON_GRAPHIC;
    public string GRAPHIC_LOW;
    public string GRAPHIC_MED;
    public string GRAPHIC_HIGH;
    public string BUTTON_SOUND;
    public string BUTTON_LANGUAGE;
    /// <summary>
    /// Twelve fields, from LAN_KOREAN to LAN_CHINESE_S, hold the names shown for the languages.
    /// </summary>
    public string LAN_KOREAN;
    public string LAN_JAPANESE;
    public string LAN_ENGLISH;
    public string LAN_FRENCH;
    public string LAN_GERMAN;
    public string LAN_DUTCH;
    public string LAN_SPANISH;
    public string LAN_PORTUGUESE;
    public string LAN_ITALIAN;
    public string LAN_RUSSIAN;
    public string LAN_CHINESE_T;
    public string LAN_CHINESE_S;
    public string BUTTON_QUIT;
    public string BUTTON_QUIT_MenuMode;
    public string BOYROOM_BED_TEXT1;
    public string BOYROOM_BED_CHANGED_TEXT1;
    public string BOYROOM_BED_CHANGED_TEXT2;
    /// <summary>
    /// The title, the message and the two button texts of the rating prompt.
    /// </summary>
    public string RATE_TITLE;
    public string RATE_MSG;
    public string RATE_RATEBTN;
    public string RATE_POSTPONEBTN;
}
