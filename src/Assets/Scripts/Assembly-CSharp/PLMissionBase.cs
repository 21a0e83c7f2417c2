using UnityEngine;

public class PLMissionBase : PLMonoBehaviour
{
}
