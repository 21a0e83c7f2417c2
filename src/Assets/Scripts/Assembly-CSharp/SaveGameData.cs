using System.Collections.Generic;

public class SaveGameData : SaveGameDataBasic
{
}
