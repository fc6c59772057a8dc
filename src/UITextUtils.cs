/*
 * Text helpers that estimate the reading time of a string and format integers with group
 * separators.
 */
using UnityEngine;
using I2.Loc;

public static class UITextUtils
{
    /// <summary>
    /// Gives 0.3 s per word plus either 2.5 s, or 5 s plus typeTextTime per character when a typer
    /// is used. Example: "hi there" counts two words, so it takes 0.6 + 2.5 = 3.1 s without a
    /// typer.
    /// </summary>
    public static float CalculateTextReadTime(string content, bool withTextTyper = false, float typeTextTime = 0.2f)
    {
        const float multiplierWhenTyper = 5;
        string currentLan = LocalizationManager.CurrentLanguageCode;
        float totalSeconds = 0;
        float timeToReadWord = 0.3f;

        // determine how many words
        var wordsCount = 0;
        
        int charCount = 0;
        // A space ends a word only after a non-space, so double spaces add no word, though a
        // trailing space does. The count after the loop makes an empty string one word.
        for (int i = 0; i < content.Length; i++)
        {
            if (charCount > 0 && content[i] == ' ')
            {
                wordsCount++;
                charCount = 0;
            }
            else
            {
                charCount++;
            }
        }
        wordsCount++;
        
        totalSeconds += wordsCount * timeToReadWord;
        totalSeconds += withTextTyper ? multiplierWhenTyper + typeTextTime * content.Length : multiplierWhenTyper * .5f;
        
        return totalSeconds;
    }

    /// <summary>
    /// "N0" uses the current culture's group separator and shows no decimals.
    /// </summary>
    public static string ToRawCurrencyString(this int number)
    {
        return number.ToString("N0");
    }
    
    public static string ToRawCurrencyString(this ulong number)
    {
        return number.ToString("N0");
    }
}
