/*
 * Input validator that formats digits into a phone-number layout as they are typed, appending each
 * accepted digit at the end of the text with any bracket, space or hyphen due at that length and
 * moving the caret to a fixed position. Non-digit characters are rejected by returning the null
 * character.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            if (ch < '0' || ch > '9')
            {
                return (char)0;
            }

            int length = text.Length;

            // Only the pass where i equals the current length appends; earlier passes just set pos
            // and are overwritten, so pos comes from the case for the current length. Typing
            // 1234567890 into empty text builds "(123) 456-7890".
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    case 0:
                        // Empty text starts with an opening bracket, giving "(1" with the caret at
                        // 2.
                        if (i == length)
                        {
                            text += $"({ch}";
                        }
                        pos = 2;
                        break;
                    // Lengths 1, 4, 5 and 9 are never reached by typing alone; they cover edited
                    // text such as "(123" and add the separators missing at that length.
                    case 1:
                        if (i == length)
                        {
                            text += $"{ch}";
                        }
                        pos = 2;
                        break;
                    case 2:
                        if (i == length)
                        {
                            text += $"{ch}";
                        }
                        pos = 3;
                        break;
                    case 3:
                        // After the third digit the bracket and space are added, so "(12" becomes
                        // "(123) " and the caret moves to 6.
                        if (i == length)
                        {
                            text += $"{ch}) ";
                        }
                        pos = 6;
                        break;
                    case 4:
                        if (i == length)
                        {
                            text += $") {ch}";
                        }
                        pos = 7;
                        break;
                    case 5:
                        if (i == length)
                        {
                            text += $" {ch}";
                        }
                        pos = 7;
                        break;
                    case 6:
                        if (i == length)
                        {
                            text += $"{ch}";
                        }
                        pos = 7;
                        break;
                    case 7:
                        if (i == length)
                        {
                            text += $"{ch}";
                        }
                        pos = 8;
                        break;
                    case 8:
                        // The hyphen follows the sixth digit: "(123) 45" becomes "(123) 456-".
                        if (i == length)
                        {
                            text += $"{ch}-";
                        }
                        pos = 10;
                        break;
                    case 9:
                        if (i == length)
                        {
                            text += $"-{ch}";
                        }
                        pos = 11;
                        break;
                    case 10:
                        if (i == length)
                        {
                            text += $"{ch}";
                        }
                        pos = 11;
                        break;
                    case 11:
                        if (i == length)
                        {
                            text += $"{ch}";
                        }
                        pos = 12;
                        break;
                    case 12:
                        if (i == length)
                        {
                            text += $"{ch}";
                        }
                        pos = 13;
                        break;
                    case 13:
                        if (i == length)
                        {
                            text += $"{ch}";
                        }
                        pos = 14;
                        break;
                    // From length 14, a full "(123) 456-7890", nothing is appended and pos stays
                    // at 14 from case 13.
                    default:
                        break;
                }
            }

            // The digit is returned even when nothing was appended.
            return ch;
        }
    }
}
