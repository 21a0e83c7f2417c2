// Desc: What a DBM_Button of the dynamic basic menu runs when clicked.
public delegate void ButtonClick();
