// Desc: What a bottom-right menu choice button runs when activated.
public delegate void BRMenu_ButtonActivateDelegate(PLBottomRightMenuSubItemChoiceButton inButton);
