/*
 * Fills one text entry from a CSV row by matching each header to a field. An "id" column sets the
 * id and a "text" column sets the text. Any other header is compared with the lowercased tag of
 * each language known to LocalizeManager, so a column named after a language also supplies the
 * text. After all columns are read, escaped "\n" sequences become real line breaks.
 */
using UnityEngine;

[System.Serializable]
public class TextData : BaseData
{
    #region Variables
    public string text;
    #endregion

    #region CSV
    public override bool CSV_Parser(string[] headers, string[] inputData, int lineCount)
    {
        for (int i = 0; i < headers.Length; i++)
        {
            switch (headers[i])
            {
                case "id":
                    id = int.Parse(inputData[i]);
                    break;
                case "text":
                    text = inputData[i];
                    break;
                case "description":
                    // NOTE : 주석만달려있고 별 의미 없음
                    break;

                default:
                    // The loop passes j + 1, so with a count of 3 it asks for language data 1, 2
                    // and 3.
                    int LanguageCount = Singleton<LocalizeManager>.Instance.languageDataHandler.GetCount();
                    for (int j = 0; j < LanguageCount; j++)
                    {
                        LanguageData lData = Singleton<LocalizeManager>.Instance.languageDataHandler.GetLanguageData(j + 1);
                        if (lData.tag.ToLower().Equals(headers[i]))
                        {
                            text = inputData[i];
                            // This break leaves only the language loop; the break after it ends
                            // the switch case.
                            break;
                        }
                    }
                    break;
            }
        }
        // 줄바꿈
        text = text.Replace("\\n", "\n");
        return true;
    }
    #endregion
}
