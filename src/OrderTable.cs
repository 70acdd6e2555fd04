/*
 * Holds a fixed catalogue of burger orders and answers rank-based questions about it. Each entry
 * pairs a key string with a whole number and a list of ingredient types with float weights, and
 * the methods read that number through o.rank. RandomOrder and UnlockedIngredients both walk
 * allOrders and keep the entries whose rank is at or below the player's rank: the first picks one
 * of them and the second merges their ingredient types. UnlockedCountForLevel counts only the
 * entries at exactly one rank. IndexOfOrder and OrderAtIndex convert between an order and its
 * position in allOrders, so those positions act as identifiers and depend on the array's order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Only static members, so the table is shared process-wide and built once by the static field
/// initializers before any method here runs; no code here adds to, removes from or reassigns the
/// array after that.
/// </summary>
public class OrderTable
{
	/// <summary>
	/// Kept outside allOrders, so RandomOrder never returns it, UnlockedIngredients gets no
	/// ingredients from it, and UnlockedCountForLevel does not count it. IndexOfOrder tests for it
	/// by name and maps it to -1. Its ingredient list is empty.
	/// </summary>
	public static Order skyBurger = new Order("BRG_SKYBURGER",0,new List<KeyValuePair<IngType, float>>());
  /// <summary>
  /// The position of each entry is its index for IndexOfOrder and OrderAtIndex, so inserting,
  /// removing or reordering an entry shifts the index of every later entry. Ranks here run from 1
  /// to 10 and are not sorted, so every method scans the whole array rather than stopping early. No
  /// method here reads the float weights; they are only passed to the Order constructor.
  /// </summary>
  static Order[] allOrders = new Order[] {
		new Order("BRG_PLAIN",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Beef, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.25f )
		}),

		new Order("BRG_PLAINCHEESE",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Beef, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.20f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.20f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.25f)
		}),

		new Order("BRG_SAUCY",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Beef, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.10f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.3f)
		}),

		new Order("BRG_TURKEY",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f)
		}),

		new Order("BRG_CHICKEN",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f)
		}),

		new Order("BRG_BEAN",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Bean, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.20f)
		}),

		new Order("BRG_PORTOBELLO",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f)
		}),

		new Order("BRG_FISH",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Fish, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f)
		}),

		new Order("BRG_ALOHA",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.165f),
			new KeyValuePair<IngType, float>(IngType.Teriyaki, 0.165f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.165f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.165f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.165f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.165f)
		}),

		new Order("BRG_BACON",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f)
		}),

		new Order("BRG_VEGAN",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f)
		}),

		new Order("BRG_CRUNCH",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Fish, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f)
		}),

		new Order("BRG_EGG",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.1f)
		}),

		new Order("BRG_YELLOW",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.25f)
		}),

		new Order("BRG_RED",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.33f)
		}),

		new Order("BRG_GREEN",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.33f)
		}),

		new Order("BRG_KID",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.35f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.35f)
		}),

		new Order("BRG_BROWN",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.BBQ, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.3f)
		}),

		new Order("BRG_STINK",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Fish, 0.25f)
		}),

		new Order("BRG_BIGCHEESE",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.6f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f)
		}),

		new Order("BRG_MEAT",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Fish, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.2f)
		}),

		new Order("BRG_BARBECUE",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.BBQ, 0.2f),
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.2f)
		}),

		new Order("BRG_BREAKFAST",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f)
		}),

		new Order("BRG_FLAPPY",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.10f)
		}),

		new Order("BRG_BLT",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.10f)
		}),

		new Order("BRG_CLUB",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.10f)
		}),

		new Order("BRG_SWEET",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.10f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.10f)
		}),

		new Order("BRG_TAVERN",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.3f)
		}),

		new Order("BRG_TORTA",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.3f)
		}),

		new Order("BRG_SEA",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Fish, 0.3f)
		}),

		new Order("BRG_VEGETABLE",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f)
		}),

		new Order("BRG_RING",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.33f)
		}),

		new Order("BRG_ONION",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.33f)
		}),

		new Order("BRG_ENGLISH",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.33f)
		}),

		new Order("BRG_CHICKENMUSHROOM",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.33f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.33f)
		}),

		new Order("BRG_PINEAPPLE",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Teriyaki, 0.1f)
		}),

		new Order("BRG_TURKEYCRUNCH",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f)
		}),

		new Order("BRG_SURFTURF",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Fish, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f)
		}),

		new Order("BRG_KILLERTOMATO",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.5f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f)
		}),

		new Order("BRG_DOUBLECHEESE",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Onions, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.1f)
		}),

		new Order("BRG_TOMATO",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.35f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.5f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.15f)
		}),

		new Order("BRG_MUSTARD",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.5f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f)
		}),

		new Order("BRG_LEAFY",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.6f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.2f)
		}),

		new Order("BRG_NOMEAT",1,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.3f)
		}),

		new Order("BRG_PICKLE",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.2f)
		}),

		new Order("BRG_CRY",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Onions, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.2f)
		}),

		new Order("BRG_SALTY",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.2f)
		}),

		new Order("BRG_BLAND",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.5f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.3f)
		}),

		new Order("BRG_SECRET",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.3f)
		}),

		new Order("BRG_RELISH",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Onions, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.4f)
		}),

		new Order("BRG_WEIRD",2,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.4f)
		}),

		new Order("BRG_MEATSAUCE",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.BBQ, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.4f)
		}),

		new Order("BRG_SPECIAL",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.25f),
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.25f)
		}),

		new Order("BRG_BACONCRUNCH",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.25f)
		}),

		new Order("BRG_CREAMYBACON",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.25f)
		}),

		new Order("BRG_ONIONRING",3,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.3f),
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.5f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.2f)
		}),

		new Order("BRG_CHEESYCHICKEN",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f)
		}),

		new Order("BRG_TACO",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.4f)
		}),

		new Order("BRG_FLYINGPIG",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.1f)
		}),

		new Order("BRG_GREENCHICKEN",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.4f)
		}),

		new Order("BRG_CHICKENSALAD",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.4f)
		}),

		new Order("BRG_AVOCADOBACON",4,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f)
		}),

		new Order("BRG_BIRDIE",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.35f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.35f)
		}),

		new Order("BRG_PLAINTURKEY",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.45f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.15f)
		}),

		new Order("BRG_WESTERNTURKEY",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.3f),
			new KeyValuePair<IngType, float>(IngType.BBQ, 0.1f)
		}),

		new Order("BRG_FRESHTURKEY",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f)
		}),

		new Order("BRG_TLT",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.3f)
		}),

		new Order("BRG_YELLOWBIRD",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.5f)
		}),

		new Order("BRG_PICKLEDTURKEY",5,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f)
		}),

		new Order("BRG_BEANDIP",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.2f)
		}),

		new Order("BRG_CHILI",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.25f)
		}),

		new Order("BRG_BBQBEAN",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.3f),
			new KeyValuePair<IngType, float>(IngType.BBQ, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.3f)
		}),

		new Order("BRG_BEANSALAD",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.3f)
		}),

		new Order("BRG_ONIONBEAN",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.15f)
		}),

		new Order("BRG_TURKEYBEAN",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.2f)
		}),

		new Order("BRG_PROTEIN",6,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.2f)
		}),

		new Order("BRG_LUAU",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Teriyaki, 0.1f)
		}),

		new Order("BRG_LOOPY",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f)
		}),

		new Order("BRG_FRUIT",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.25f)
		}),

		new Order("BRG_SWEETTURKEY",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.25f)
		}),

		new Order("BRG_SWEETBEAN",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.25f)
		}),

		new Order("BRG_MESSY",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.2f)
		}),

		new Order("BRG_BEACH",7,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Chicken, 0.3f)
		}),

		new Order("BRG_SUNNY",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.25f)
		}),

		new Order("BRG_OMELETTE",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.25f)
		}),

		new Order("BRG_MORNING",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.35f)
		}),

		new Order("BRG_HUNGRY",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Avacado, 0.15f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.4f)
		}),

		new Order("BRG_DINER",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.4f)
		}),

		new Order("BRG_RISENSHINE",8,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.3f)
		}),

		new Order("BRG_FARM",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.1f)
		}),

		new Order("BRG_CRUNCHYMUSH",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.2f),
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.3f)
		}),

		new Order("BRG_FOREST",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Egg, 0.3f)
		}),

		new Order("BRG_MUSH",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Turkey, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Bean, 0.3f)
		}),

		new Order("BRG_LEFTOVER",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Tomato, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.1f)
		}),

		new Order("BRG_BBQMUSHROOM",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.2f),
			new KeyValuePair<IngType, float>(IngType.OnionRings, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Bacon, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.3f),
			new KeyValuePair<IngType, float>(IngType.BBQ, 0.1f)
		}),

		new Order("BRG_GROSS",9,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Pickles, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Onions, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Mustard, 0.1f)
		}),

		new Order("BRG_SNORKEL",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Pineapple, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Fish, 0.4f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.25f)
		}),

		new Order("BRG_MINNOW",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Fish, 0.5f),
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.3f)
		}),

		new Order("BRG_DEEPSEA",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Mayo, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Fish, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Portobello, 0.25f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.1f)
		}),

		new Order("BRG_SEACOW",10,new List<KeyValuePair<IngType, float>> { 
			new KeyValuePair<IngType, float>(IngType.Cheese, 0.1f),
			new KeyValuePair<IngType, float>(IngType.Iceberg, 0.2f),
			new KeyValuePair<IngType, float>(IngType.Fish, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Beef, 0.3f),
			new KeyValuePair<IngType, float>(IngType.Ketchup, 0.1f)
		}),


  };

	/// <summary>
	/// Returns one order drawn from those whose rank is less than or equal to playerRank, with each
	/// eligible entry equally likely because the candidates are collected into a list and one index
	/// is picked. Example: a playerRank of 1 leaves only the rank-1 entries as candidates.
	/// </summary>
	public static Order RandomOrder(int playerRank)
	{
		// A fresh list on every call, so the returned Order is one of the shared table instances,
		// not a copy.
		List<Order> possOrders = new List<Order>();
		// Scans all entries because eligible ranks are scattered through the array rather than
		// grouped.
		for( int i = 0; i < allOrders.Length; i++ )
		{
			Order o = allOrders[i];
			// Inclusive comparison, so orders unlocked at the player's current rank are already
			// eligible, along with all lower ranks.
			if( o.rank <= playerRank )
			{
				possOrders.Add(o);
			}
		}
		// Precondition: at least one entry must pass the rank filter. The lowest rank in allOrders
		// is 1, so a playerRank of 0 or below leaves possOrders empty, and indexing an empty List
		// throws ArgumentOutOfRangeException whatever index comes back. The value returned by
		// RXRandom.Range must also lie between 0 and Count - 1 for the lookup to succeed.
		return possOrders[ RXRandom.Range(0, possOrders.Count) ];
	}

	/// <summary>
	/// Builds the list of distinct ingredient types used by every order whose rank is at or below
	/// playerRank. TopBun is always first, and the other types follow in the order they are first
	/// met while walking allOrders in array order and each order's ingredients by index. The result
	/// never holds duplicates, and it is never empty because TopBun is added before the loop, even
	/// when no order passes the rank filter.
	/// </summary>
	public static List<IngType> UnlockedIngredients(int playerRank)
	{
		// ret keeps first-seen order for the caller, while dict only answers whether a type is
		// already in ret. ret.Contains would give the same result with a linear search per check.
		List<IngType> ret = new List<IngType>();
		// The int values are never read; each stored value is 1, so only the keys matter and the
		// dictionary works as a set.
		Dictionary<IngType, int> dict = new Dictionary<IngType, int>();
		// TopBun appears in none of the table entries, so without this seed it would never be in
		// the result.
		ret.Add(IngType.TopBun);
		// Registering TopBun in dict as well keeps it from being added a second time if any
		// unlocked order ever yields it.
		dict[IngType.TopBun] = 1;
		// Uses the same inclusive rank filter as RandomOrder, so any order RandomOrder can return
		// has all its ingredient types in this list.
		for( int i = 0; i < allOrders.Length; i++ )
		{
			Order o = allOrders[i];
			if( o.rank <= playerRank )
			{
				// Walks the order through its own Count and IngTypeAtIndex rather than the list
				// given to the constructor, so the types seen here are whatever those members
				// report.
				for( int j = 0; j < o.Count; j++ )
				{
					IngType t = o.IngTypeAtIndex(j);
					// Duplicate check: when two unlocked orders both yield the same type, only the
					// first one met adds it, so the list position of that type is set by the
					// earliest order in array order that uses it.
					if( !dict.ContainsKey(t))
					{
						// The key is stored before ret.Add so a later repeat within the same order
						// is also rejected.
						dict[t] = 1;
						ret.Add(t);
					}
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// Counts the entries whose rank equals newLvl exactly. Unlike the other methods it does not
	/// include lower ranks, so it gives the number of orders added at that one rank. Example: if
	/// rank is each entry's second argument, 10 entries have rank 10 and the result for 10 is 10.
	/// The result for 0 is 0, since skyBurger is not in allOrders, and any rank above 10 also gives
	/// 0.
	/// </summary>
	public static int UnlockedCountForLevel(int newLvl)
	{
		int sum = 0;
		foreach (var item in allOrders) {
			// Strict equality is what separates this from the cumulative <= filters in RandomOrder
			// and UnlockedIngredients.
			if( item.rank == newLvl ) {
				sum ++;
			}
		}
		return sum;
	}

	/// <summary>
	/// Returns the array position of o, or -1. The -1 is returned both for skyBurger and for any
	/// order not found in allOrders, so a caller cannot tell those two cases apart from the result
	/// alone. The search is linear over the whole table.
	/// </summary>
	public static int IndexOfOrder(Order o)
	{
		// skyBurger is not in allOrders, so the loop below would also return -1 for it; this check
		// only returns early and makes that outcome explicit.
		if( o == skyBurger ) return -1;
		for( int i = 0; i < allOrders.Length; i++ )
		{
			// Compares with ==, so a match depends on how Order defines equality; for an Order
			// that does not override it, only the very instances stored in the table are found.
			// The first match wins if two entries compare equal.
			if( allOrders[i] == o ) return i;
		}
		// Reached for null, for skyBurger when the early check is passed over, and for any Order
		// that matches no entry.
		return -1;
	}

	/// <summary>
	/// Inverse of IndexOfOrder for entries in the table: OrderAtIndex(IndexOfOrder(o)) gives back
	/// the stored entry that matched o.
	/// </summary>
	public static Order OrderAtIndex(int i)
	{
		// No bounds check, so an index below 0 or at or past allOrders.Length throws
		// IndexOutOfRangeException. This includes the -1 that IndexOfOrder returns for skyBurger
		// or for an unknown order, so that value must be handled before calling this method.
		return allOrders[i];
	}

}
