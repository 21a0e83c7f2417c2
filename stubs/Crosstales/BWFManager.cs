// Stand-in for crosstales Bad Word Filter (Crosstales.BWF): BWFManager and the manager mask. No bad-word or domain
// lists are loaded, so those filters (the game asks for the domain filter) find nothing: the text comes back as is.
using System;

namespace Crosstales.BWF.Model
{
    [Flags]
    public enum ManagerMask { None = 0, BadWord = 1, Domain = 2, Capitalization = 4, Punctuation = 8, All = 15 }
}

namespace Crosstales.BWF
{
    using Crosstales.BWF.Model;

    public static class BWFManager
    {
        public static string ReplaceAll(string text, ManagerMask mask, params string[] sources) => text;
    }
}
