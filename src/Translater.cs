/*
 * Maps the game's Russian texts to English whenever the system language is not Russian; texts
 * missing from the table, and null, come back unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's texts are written in Russian; elsewhere they are shown in English.
/// </summary>
public static class Translater {

    /// <summary>
    /// Keys must match the whole text, leading spaces included as in " монет" and " для ", so
    /// pieces of a composed string are looked up separately.
    /// </summary>
    static Dictionary<string, string> english = new Dictionary<string, string>
    {
        { "Монеты", "Coins" },
        { "Бонус", "Bonus" },
        { "Открыть", "Open" },
        { " монет", " coins" },
        { "Патроны х", "Cartridges x" },
        { " для ", " for " },
        { "Доступен бонус", "Bonus available" },
        { "Вы проиграли", "You lost" },
        { "Необходимо зачистить уровень", "Clear the level first" },
        { "Купить", "Buy" },
        { "Патроны", "Cartridges" },
        { "Играть", "Play" },
        { "Убито", "Killed" },
        { "Победа", "Victory" },
        { "Итого", "Total" },
        { "Пистолет", "Pistol" },
        { "Дробовик", "Shotgun" },
        { "Винтовка", "Rifle" },
        { "Пулемёт", "Machine gun" },
        { "Граната", "Grenade" },
        { "Щит", "Shield" },
        { "Дым", "Smoke" },
        { "Аптечка", "Health kit" },
    };

    public static string TranslateString(string text) {
        if (Application.systemLanguage == SystemLanguage.Russian) {
            return text;
        }
        string translated;
        // The null check comes first because Dictionary.TryGetValue throws ArgumentNullException
        // for a null key.
        if (text != null && english.TryGetValue(text, out translated)) {
            return translated;
        }
        return text;
    }
}
