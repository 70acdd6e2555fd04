/*
 * Represents one gameplay ingredient. The constructor makes a GameObject under the
 * IngredientEmitter instance, with a SpriteRenderer whose sprite comes from the shared
 * SpriteCache. The static tables give each IngType its price and localization key. Only sauces
 * swap between falling and caught sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class Ingredient {
	/// <summary>
	/// Every IngType that is priced or named must appear here and in ingNames. A type missing from
	/// either table, such as None, throws in Price, PriceForIngredient, Name or NameForType.
	/// </summary>
	private static Dictionary<IngType, int> ingPrices = new Dictionary<IngType, int> {
		{ IngType.BottomBun, 0},
		{ IngType.Beef, 75},
		{ IngType.Cheese, 60},
		{ IngType.Iceberg, 50},
		{ IngType.Pickles, 50},
		{ IngType.Onions, 60},
		{ IngType.Tomato, 60},
		{ IngType.TopBun, 0},
		{ IngType.Ketchup, 10},
		{ IngType.Mustard, 10},
		{ IngType.Mayo, 10},
		{ IngType.BBQ, 10},
		{ IngType.Pineapple, 60},
		{ IngType.Bacon, 65},
		{ IngType.Turkey, 75},
		{ IngType.Bean, 70},
		{ IngType.Portobello, 75},
		{ IngType.Avacado, 65},
		{ IngType.Fish, 75},
		{ IngType.Chicken, 75},
		{ IngType.Egg, 75},
		{ IngType.OnionRings, 65},
		{ IngType.Teriyaki, 10}
	};
	private static Dictionary<IngType, string> ingNames = new Dictionary<IngType, string> {
		{ IngType.BottomBun, "ING_BUN"},
		{ IngType.Beef, "ING_BEEF"},
		{ IngType.Cheese, "ING_CHEESE"},
		{ IngType.Iceberg, "ING_ICEBERG"},
		{ IngType.Pickles, "ING_PICKLES"},
		{ IngType.Onions, "ING_ONIONS"},
		{ IngType.Tomato, "ING_TOMATO"},
		{ IngType.TopBun, "ING_BUN"},
		{ IngType.Ketchup, "ING_KETCHUP"},
		{ IngType.Mustard, "ING_MUSTARD"},
		{ IngType.Mayo, "ING_MAYO"},
		{ IngType.BBQ, "ING_BBQ"},
		{ IngType.Pineapple, "ING_PINEAPPLE"},
		{ IngType.Bacon, "ING_BACON"},
		{ IngType.Turkey, "ING_TURKEY"},
		{ IngType.Bean, "ING_BEAN"},
		{ IngType.Portobello, "ING_PORTOBELLO"},
		{ IngType.Avacado, "ING_AVACADO"},
		{ IngType.Fish, "ING_FISH"},
		{ IngType.Chicken, "ING_CHICKEN"},
		{ IngType.Egg, "ING_EGG"},
		{ IngType.OnionRings, "ING_ONIONRINGS"},
		{ IngType.Teriyaki, "ING_TERIYAKI"}
		};

	/// <summary>
	/// Must be filled before any Ingredient is built. Keys are ing plus the type's integer value,
	/// e.g. ing8, and sauces also need a key with _caught added, e.g. ing8_caught.
	/// </summary>
	public static Dictionary<string, Sprite>  SpriteCache = new Dictionary<string, Sprite>();

	public GameObject go;
	public Sprite sprite;
	public int spinning;
	public SpriteRenderer renderer;

	
	IngType type = IngType.None;
	
	void Start () {
			
	}
	
	void Update () {
	
	}

	public Ingredient(IngType type) {
		this.type = type;
		go = new GameObject("ingredient_" + type);
		go.transform.parent = IngredientEmitter.instance.gameObject.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = new Vector2(44, 44);
		renderer = go.AddComponent<SpriteRenderer>();
		renderer.sortingLayerName = "gameplay";
		Sprite spr = SpriteCache["ing" + ((int)type)];
		renderer.sprite = spr;
		// The sprite field keeps this first sprite, because SetFallingImg changes only the
		// renderer.
		sprite = spr;

	}

	public void SetFallingImg(bool isFalling) {
		if (!IsSauce()) {
			return;
		}
		Sprite spr = SpriteCache["ing" + ((int)type) + (isFalling ? string.Empty : "_caught")];
		renderer.sprite = spr;
	}

	/// <summary>
	/// Returns the ingredient kind and hides object.GetType for calls made through this class.
	/// </summary>
	public IngType GetType() {
		return type;
	}

	public bool IsSauce() {
		// Five types count as sauces, and only these use the caught sprite.
		if (type == IngType.Ketchup || type == IngType.Mustard || type == IngType.Mayo || type == IngType.BBQ ||type == IngType.Teriyaki) {
			return true;
		}
		return false;
	}

	public int Price() {
		return ingPrices[type];
	}

	public static int PriceForIngredient(IngType iType) {
		return ingPrices[iType];
	}

	public string Name() {
		return Language.Get(ingNames[type]);
	}
	
	public static string NameForType(IngType iType) {
		return Language.Get(ingNames[iType]);
	}

}
