using UnityEngine;

public class PLSpaceCustomReward : MonoBehaviour
{
}
