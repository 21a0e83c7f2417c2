using UnityEngine;

public class PLBanditBot : PLBot
{
}
