/*
 * Frames the paragraph with grey rich-text lines marking an incoming and an ended transmission,
 * and puts quotation marks around the text.
 */
using UnityEngine;

public class PLBottomRightMenuSubItemParagraphTransmission : PLBottomRightMenuSubItemParagraph
{
	public PLBottomRightMenuSubItemParagraphTransmission(string inText) : base(inText)
	{
		this.PreText = "<color=#444444>// INCOMING TRANSMISSION</color>\n\n\"";
		this.PostText = "\"\n\n<color=#444444>// END TRANSMISSION</color>";
	}
}
