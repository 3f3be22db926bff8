/*
 * Turns map step numbers 1 to 5 into Roman numerals; any other number, such as 0 or 6, yields "I".
 */
using UnityEngine;

public class RomanLevelNumbers : MonoBehaviour {
    public static string ToRoman(int number) {
        switch (number) {
            case 1: return "I";
            case 2: return "II";
            case 3: return "III";
            case 4: return "IV";
            case 5: return "V";
            default: return "I";

        }
    }
}
