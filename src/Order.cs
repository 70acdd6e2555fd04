/*
 * Holds an order's name, rank and ingredient types, each paired with a fractional share, and turns
 * a share into a whole ingredient count scaled by the ingredient count and a size factor.
 */
using System;
using System.Collections.Generic;

public class Order
{
	private List<KeyValuePair<IngType, float>> ingredients;
	public string name;
	public int rank;

	public Order(string oName, int oRank, List<KeyValuePair<IngType, float>> ingrs)
	{
		name = oName;
		rank = oRank;
		ingredients = ingrs;
	}

	public int Count
	{
		get
		{
			return ingredients.Count;
		}
	}

	public IngType IngTypeAtIndex(int index)
	{
		return ingredients[index].Key;
	}

	public int IngCountAtIndex(int index, int bSize)
	{
		// The share is scaled by ingredient count times bSize and rounded up, so with 3
		// ingredients and bSize 4, a 0.3 share gives ceil(3.6) = 4.
		int totalIngs = (ingredients.Count * bSize);
		return (int)Math.Ceiling(ingredients[index].Value * totalIngs);
	}

	public bool ContainsIng(IngType it)
	{
		for (int x = 0; x < ingredients.Count; ++x)
		{
			if (ingredients[x].Key == it)
			{
				return true;
			}
		}
		return false;
	}

	public int IngCount(IngType it, int bSize)
	{
		for (int x = 0; x < ingredients.Count; ++x)
		{
			if (ingredients[x].Key == it)
			{
				int totalIngs = (ingredients.Count * bSize);
				return (int)Math.Ceiling(ingredients[x].Value * totalIngs);
			}
		}
		return 0;
	}
}
