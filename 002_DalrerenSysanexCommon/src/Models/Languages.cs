/*
 * Builds a dictionary once, holding every culture the runtime reports, keyed by culture name. Each
 * entry keeps the culture's native name, its English name and its two-letter ISO language code.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Dalreren.Sysanex.Common.Models;

public class Languages
{
    public static Dictionary<string, Language> All { get; }

    static Languages()
    {
        All = new();

        var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures).ToList();

        // If two cultures share a name, the first one reported is kept and later ones are skipped.
        foreach (var c in cultures
                         .Where(c => !All.ContainsKey(c.Name)))
        {
            All[c.Name] = new()
                          {
                              Id                        = c.Name,
                              NativeName                = c.NativeName,
                              Name                      = c.EnglishName,
                              TwoLetterISOLanguageName = c.TwoLetterISOLanguageName
                          };
        }
    }
}
