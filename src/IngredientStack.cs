using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the built burger, tracks its price and tip, and writes the save string that is replayed
/// later.
/// </summary>
public class IngredientStack : MonoBehaviour {

	// list of Ingredients, including the bottom and top buns, neede for the emitter to get their height
	List<Ingredient> ingredients = new List<Ingredient>();
	
	// dict for all the other ingredients, so we can look up how many on the burger
	public Dictionary<IngType, int> counts = new Dictionary<IngType, int>();
	/// <summary>
	/// The count includes the bottom bun. Unlike the visible list, it keeps growing when old pieces
	/// are trimmed.
	/// </summary>
	private int ingCount = 1; // start at one so we count the bottom

	// reference for the order and burger size, we keep a reference here for convenience and more efficient calcs
	Order bOrder;
	int oSize;

	// runs as we add pieces, can gradually be reduced.
	private int stackValue = 0;
	private int tipPercent = 0;

	// the target and animation
	public float targetX;
	public float targetScroll;
	public float initX;
	public float initY;

	// track our ingredients to save progress against
	private String saveStr;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public Ingredient Top() {
		if (ingredients.Count == 0)
			return null;
		return ingredients[ingredients.Count-1];
	}

	public int IngCount() {
		return ingCount;
	}

	/// <summary>
	/// The start position is captured only while targetScroll is 0, which is before the first
	/// Reset. Later resets reuse that first position.
	/// </summary>
	public void Reset(Order activeOrder, int burgerSize) {

		// save the original position
		if (targetScroll == 0) {
			initX = gameObject.transform.position.x;
			initY = gameObject.transform.position.y;
		}

		foreach(Ingredient ing in ingredients) {
			Destroy(ing.go);
		}
		ingredients.Clear();
		
		// reset those points!
		stackValue = 0;
		tipPercent = 0;
		
		// set the local references of the aspects of the order we will need
		bOrder = activeOrder;
		oSize = burgerSize;
		
		// init our counter at all zeroes
		counts.Clear();

		// The save string format is "orderIndex:size:" followed by a comma-separated list of type
		// ints.
		saveStr =  OrderTable.IndexOfOrder(bOrder) +":"+oSize+":";

		// reset and make the bottom bun, which is always there
		Ingredient bBun = new Ingredient(IngType.BottomBun);
		bBun.go.transform.position = gameObject.transform.position;
		ingredients.Add(bBun);
		// The count starts at 1 for the bottom bun, so the first added piece makes it 2.
		// AddIngredient relies on this to add commas from the second type onward.
		ingCount = 1;
		bBun.go.transform.parent = gameObject.transform;
		
		// and the target-- reset to the middle of the virtual scrolling zone.
		targetX = initX;
		targetScroll = initY;
	}

	Vector3 oPos = new Vector3();
	Vector3 pPos = new Vector3();
	Vector3 iPos = new Vector3();
	Quaternion oQuat = new Quaternion(0f,0f,0f,1f);

	Vector3 oldPos = new Vector3();
	float dt;
	float denom;
	float newX;
	float newY;
	public void UpdateStack() {

		// fixed step, the stack is tuned for the target frame rate
		dt = 2.4f;

		if (ingredients.Count > 0) {
			// move the bottom bun further into view
			oPos.x = ingredients[0].go.transform.position.x+(targetX-ingredients[0].go.transform.position.x)/10.0f;
			oPos.y = ingredients[0].go.transform.position.y;
			oPos.z = ingredients[0].go.transform.position.z;
			ingredients[0].go.transform.position = oPos;

			Vector3 pPos = Vector3.zero;
			// Taller stacks lag more. With 10 ingredients, denom = (1.5+0.1)*2.4 = 3.84, so each
			// piece moves about a quarter of the way to the piece below it.
			denom = (1.5f+0.01f*ingCount)*dt;
			// guarantee denom is always at least 1f so we don't exaggerate our lateness
			if (denom < 1f) {
				denom = 1f;
			}

			for (int i = 1; i < ingredients.Count; i++) {
				pPos = ingredients[i-1].go.transform.position;
				oPos = ingredients[i].go.transform.position;
				
				newX = pPos.x;

				// we update via lerp the top 18 pieces only
				if (ingredients.Count - i < 18) {
					newX =  oPos.x + (pPos.x-oPos.x)/denom;
				}

				iPos = ingredients[i].go.transform.position;
				iPos.x = newX;
				iPos.y = oPos.y;
				iPos.z = oPos.z;
				ingredients[i].go.transform.position = iPos;

				// The tilt grows with the horizontal lag, pushing the quaternion's z opposite the
				// offset.
				oQuat.z = (newX-pPos.x)*-0.002f;
				ingredients[i].go.transform.rotation = oQuat;

			}
		}

		// move down
		oldPos = gameObject.transform.position;
		// The stack scrolls a hundredth of the way toward targetScroll each call.
		newY = oldPos.y + (targetScroll - oldPos.y)/100.0f;
		oldPos.y = newY;
		gameObject.transform.position = oldPos;

	}
	
	public bool IngredientNeeded(IngType iType) {

		// sky burger gets every ingredient except for top bun, don't track contents
		if (bOrder == OrderTable.skyBurger) {
			return (iType != IngType.TopBun);
		}

		// otherwise we are tracking more as the order is finite
		int cnt = bOrder.IngCount(iType, oSize);
		if (cnt > 0) {
			// second case here prevents the emitter from sending unnecessary ingredients when the order is complete already
			if ((!counts.ContainsKey(iType) || counts[iType] < cnt)) {
				return true;
			}
		}

		// send top bun if the order is complete
		if (iType == IngType.TopBun && OrderCompleted()) {
			return true;
		}
		
		return false;
	}
	
	public void ReduceTip() {
		// The tip is never reduced below five points per unit of burger size.
		if (tipPercent > oSize*5) {
			tipPercent --;
		}
	}
	
	public void AddIngredient(Ingredient newIng, IngredientEmitter emitter) {
		
		ingCount += 1;
		
		// handle the tip accumulation as ingredients are added
		IngType iType = newIng.GetType();
		if (counts.ContainsKey(iType)) {
			counts[iType] = counts[iType]+1;
		}
		else {
			counts[iType] = 1;
		}
		
		// if the current ingredient is needed or if it's the sky burger special case, give it some tip dlar!
		int orderCount = bOrder.IngCount(iType,oSize);

		// A piece beyond the order's count adds no price and takes one tip point, but the tip
		// never drops below 0.
		if (bOrder == OrderTable.skyBurger || (orderCount > 0 && counts[iType] <= orderCount)) {
			stackValue += newIng.Price();
			tipPercent += 1;
		}
		//otherwise reduce the tip a bit for not getting the items needed 
		else {
			if (tipPercent > 0) {
				tipPercent -= 1;
			}
		}
		
		// update the previous top with it's new sprite
		Ingredient lastIng = ingredients[ingredients.Count-1];
		Vector3 lastIngPos = lastIng.go.transform.position;
		float lastIngHeight = lastIng.sprite.rect.size.y; 

		// add the new ingredient to this object, so it will translate, and to the list for convenience
		newIng.go.transform.parent = gameObject.transform;
		ingredients.Add(newIng);
		
		// update the position of the new ingredient, to be on top of the previous top	
		newIng.go.transform.position = new Vector3(lastIngPos.x,lastIngPos.y+lastIngHeight/6.83f,lastIngPos.z);
		
		// The list is capped at 18. The trimmed piece is the one just above the bottom bun, which
		// always stays.
		int overflow = ingredients.Count - 18;
		if (overflow > 0) {
			Ingredient bigIng = ingredients[overflow];
			ingredients.RemoveAt(overflow);
			emitter.ReturnToCloud(bigIng);
		}
		
		if (stackHeight() > 100f) {
			targetScroll -= newIng.sprite.rect.size.y/6.83f;
		}

		// add to our save string
		int saveTypeInc = (int)newIng.GetType();
		if (ingCount > 2) {
			saveStr += ",";
		}
		saveStr += saveTypeInc;
	}
	
	public string StackPriceStr() {
		return ((double)stackValue/100).ToString("N2");
	}
	
	public int TipPercent() {
		return tipPercent;
	}
	
	public int TipValue() {
		// Prices are in cents. For example, 450 cents at a 10% tip gives 45 cents, truncated.
		return (int)(stackValue * tipPercent / 100f);
	}
	
	public string TipValueString() {
		return ((double)TipValue()/100).ToString("N2");
	}
	
	public int TotalStackPrice() {
		return stackValue+TipValue();
	}
	
	public string TotalStackPriceString() {
		return ((double)TotalStackPrice()/100).ToString("N2");
	}
	
	public int CountForIng(IngType iType) {
		if (counts.ContainsKey(iType)) {
			return counts[iType];
		}
		return 0;
	}
	
	public int PriceForIng(IngType iType) {
		return CountForIng(iType)*Ingredient.PriceForIngredient(iType);
	}
	
	public bool OrderCompleted() {
		// Completion checks each order line against the counts, so a type listed twice must meet
		// both lines' counts.
		for (int i = 0; i < bOrder.Count; i++) {
			IngType iType = bOrder.IngTypeAtIndex(i);
			int needed = bOrder.IngCountAtIndex(i,oSize);
			
			// if it's not there, we are not complete
			if (!counts.ContainsKey(iType) || counts[iType] < needed) {
				return false;
			}
		}
		return true;
	}
	
	public float stackHeight() {
		if (ingredients.Count < 2) return 0f;
		return ingredients[ingredients.Count-1].go.transform.position.y - ingredients[0].go.transform.position.y;
	}

	// for the time attack mode
	public void ZapBun() {
		// This only strips the top piece if it is a top bun, from the counts and the save string too.
		Ingredient lastIng = ingredients[ingredients.Count-1];
		if (lastIng.GetType() == IngType.TopBun) {

			if (stackHeight() > 100f) {
				targetScroll += lastIng.sprite.rect.size.y/6.83f;
			}

			ingredients.RemoveAt(ingredients.Count-1);
			Destroy(lastIng.go);
			counts[IngType.TopBun] -= 1;
			ingCount -= 1;
			int cut = saveStr.LastIndexOfAny(new char[] {':', ','});
			saveStr = saveStr.Substring(0, saveStr[cut] == ',' ? cut : cut + 1);
		}
	}

	public string SaveString() {
		return saveStr;
	}
}
