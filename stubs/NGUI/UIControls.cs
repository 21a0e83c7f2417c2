// Stand-in for NGUI: the input controls the game only holds references to (UIToggle, UIPopupList, UIButton, UIInput).
using UnityEngine;

public class UIToggle : MonoBehaviour
{
}

public class UIPopupList : MonoBehaviour
{
}

public class UIButton : MonoBehaviour
{
}

public class UIInput : MonoBehaviour
{
}
