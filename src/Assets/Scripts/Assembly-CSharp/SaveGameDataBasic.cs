using System;

public class SaveGameDataBasic
{
}
