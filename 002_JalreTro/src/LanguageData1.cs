/*
 * Groups translated strings in two nested string-keyed dictionaries.
 */
using System.Collections.Generic;

public class LanguageData1
{
    public Dictionary<string, Dictionary<string, string>> Languages;
}
