/*
 * Holds a rewrite rule as two lists of variable pairs: RulesForMatch is the pattern to find and
 * Right is what replaces it. The graph uses GetNumberOfVariableInRight to decide which unbound
 * variables need new node IDs.
 */
using System.Collections.Generic;
public class PLWFURule
{
	public List<PLWFURelationRule> RulesForMatch = new List<PLWFURelationRule>();
	public List<PLWFURelationRule> Right = new List<PLWFURelationRule>();
	public int GetNumberValueForVarType(PLWFUGraph graph, ref List<int> matches, WFUVariable variableType)
	{
		int result = -1;
		for (int i = 0; i < this.RulesForMatch.Count; i++)
		{
			// Expects matches to hold at least one relation index per match rule, in rule order. A
			// later rule's binding overwrites an earlier one, and -1 means the variable is absent.
			int index = matches[i];
			{
				if (this.RulesForMatch[i].Left == variableType)
				{
					result = graph.Relations[index].Left;
					continue;
				}
				if (this.RulesForMatch[i].Right == variableType)
				{
					result = graph.Relations[index].Right;
					continue;
				}
			}
		}
		return result;
	}
	public int GetNumberOfVariableInRight(WFUVariable variableType)
	{
		int num = 0;
		for (int i = 0; i < this.Right.Count; i++)
		{
			if (this.Right[i].Left == variableType)
			{
				num++;
			}
			if (this.Right[i].Right == variableType)
			{
				num++;
			}
		}
		return num;
	}
}
