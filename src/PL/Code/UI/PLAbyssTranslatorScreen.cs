/*
 * Declares an abyss translator screen type that adds nothing to PLUIScreen.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PLAbyssTranslatorScreen : PLUIScreen
{
}
