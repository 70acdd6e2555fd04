using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Spawns, pools and moves falling ingredients. The stack asks it for landings once per frame, and
/// it reports misses to PlayController.
/// </summary>
public class IngredientEmitter : MonoBehaviour {
	
	/// <summary>
	/// Set in Start, so it is null until the first scene frame runs. ReturnToCloud parents pooled
	/// objects under it.
	/// </summary>
	public static IngredientEmitter instance;
	private int totalEmitted = 0;
	public float timeSinceLastEmit = 0f;
	
	List<Ingredient> cloudIngredients = new List<Ingredient>();
	int cloudSize = 32;
	public List<Ingredient> fallingIngredients = new List<Ingredient>();
	
	public float fallSpeed = 5f;
	public float baseFallSpeed = 5f; // the base fall speed for the current game.

	private float replayFallSpeed = 40f;

	public float emitRateSeconds = 1f;
	private float replayEmitRateSeconds = 0.1f;
	public float baseEmitRateSeconds = 1f;
	
	private float speedConst = 60f; // target framerate of our animations
	
	float viewHeight, viewWidth;
	public Transform fallLimitPos;

	private float hitZone = 30f; // in pixels, at target resolution of 800
	private float tipZone = 80f;

	// list of the types this level can emit, will end up being shorter than a typical burger.
	private List<IngType> spawnable = new List<IngType>();

	// ingredients to use if the burger isn't big enough, defautls to a plain burger plus extra sauce
	private IngType[] fillers = {IngType.TopBun, IngType.Onions, IngType.Tomato, IngType.Iceberg, IngType.Cheese};

	public int replaySize = 0;
	public bool isReplaying = false;
	public List<IngType> replayIngs = new List<IngType>();
	
	// Use this for initialization
	void Start () {
		instance = this;
		
		// The orthographic size is half the view height, so a size of 5 gives a view 10 units
		// tall. Multiplying by the aspect gives the width.
		viewHeight = 2f * Camera.main.orthographicSize;
		viewWidth = viewHeight * Camera.main.aspect;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	// render and setup as many types as we need.  
	public void SetOrder(Order order) {
		Log.Out("SET ORDER, "+spawnable);
		spawnable.Clear();
		foreach (Ingredient ing in cloudIngredients) {
			Destroy(ing.go);
		}
		cloudIngredients.Clear();
		
		// shortcut for the free play mode, unlock everything!
		if (order == OrderTable.skyBurger) {
			// Free play replaces the list with the rank's unlocked set, so fillers and burger size
			// do not apply here.
			spawnable = OrderTable.UnlockedIngredients(AppController.appInstance.playerData.playerRank);
		}

		// for all other orders
		else {
			// IS count is supposed to be at least 7 ingredients.
			int burgerSize = 7;

			// small number, we stock engouh to get 9 ingredients
			if (order.Count == 7) {
				// A seven-item order is stocked to nine types, so two fillers join the mix. Any
				// other count is stocked to seven types.
				burgerSize = 9;
			}

			// order is listed from the bottom bun to the top, when we hit 7 or 9 we are done
			for (int i = 0; i < burgerSize; i++) {

				// if the order has an ingredient here, add it at this position
				if (i < order.Count) {
					// Orders longer than the burger size are cut at seven or nine types, and later
					// entries are never spawned.
					spawnable.Add(order.IngTypeAtIndex(i));
				}

				// there are more spots in the burger than the order, fill in some extra
				else {
					// Each empty slot takes the first filler that is not in the order or already
					// spawnable. Once all five are used, later slots stay empty.
					foreach (IngType iType in fillers) {
						// is the filler already in the order? we don't want dupes
						if (!order.ContainsIng(iType) && !spawnable.Contains(iType)) {
							spawnable.Add(iType);
							break;
						}
					}
				}
			}
		}

		// create game objects for each type
		int objectsPerType = 20;
		// Twenty pooled objects are made per type, so seven types give 140 inactive ingredients in
		// the cloud.
		foreach (IngType type in spawnable) {
			for (int i = 0; i < objectsPerType; i++) {
				Ingredient ing = new Ingredient(type);
				ing.go.SetActive(false);
				cloudIngredients.Add(ing);
			}
		}
		Log.Out("cloudIngredients: "+cloudIngredients.Count);
	}

	/// <summary>
	/// Only falling ingredients are destroyed. The pooled cloud objects survive until the next
	/// SetOrder.
	/// </summary>
	public void Reset() {
		// start with some empty lists, this class keeps track of where the ingredients are
		foreach (Ingredient ing in fallingIngredients) {
			Destroy(ing.go);
		}
		fallingIngredients.Clear();

		replayIngs.Clear();
		replaySize = 0;
	}

	/// <summary>
	/// The ints are cast straight to IngType, so they must match the values written into the
	/// stack's save string.
	/// </summary>
	public void SetProgress(int[] intIngs) {
		isReplaying = true;
		replayIngs.Clear();
		replaySize = intIngs.Length;
		for (int i = 0; i < intIngs.Length; i++) {
			replayIngs.Add((IngType)intIngs[i]);
		}
	}
	
	
	/// <summary>
	/// Resets spin, parent, pose and visibility, so a reused ingredient starts clean. Any caller
	/// may hand back an ingredient this way.
	/// </summary>
	public void ReturnToCloud(Ingredient retIng) {
		retIng.spinning = 0;
		// put back in the cloud
		retIng.go.transform.parent = instance.gameObject.transform;
		retIng.go.transform.localPosition = Vector3.zero;
		retIng.go.transform.rotation = Quaternion.identity;
		retIng.go.SetActive(false);
		cloudIngredients.Add(retIng);
	}
	
	private Ingredient IngFromCloud(IngType iType) {
		for (int i = 0; i < cloudIngredients.Count; i++) {
			Ingredient ing = cloudIngredients[i];
			// The type check here uses the ingredient's own GetType, which returns an IngType.
			if (ing.GetType() == iType) {
				cloudIngredients.RemoveAt(i);
				ing.go.SetActive(true);
				return ing;
			}
		}

		// if the cloud is empty, make a new one to use.  The pooling is no longer so important in this context.
		Ingredient newIng = new Ingredient(iType);

		return newIng;
	}
	
	public void EmitIngredient(IngType type) {
		totalEmitted += 1;
		Ingredient ing = IngFromCloud(type);
		if (ing == null) {
			Debug.LogError("Ingredient Not Found In Cloud: "+type);
			return;
		}
		if (ing.IsSauce()) {
			ing.SetFallingImg(true);
		}

		// make sure newer ingredients are rendered in the right order
		ing.renderer.sortingOrder = totalEmitted;

		fallingIngredients.Add(ing);
		ing.go.transform.Rotate(new Vector3(0f,0f,RXRandom.Range(-8f,8f)));

		// if not a replay, put it in the falling range
		if (replayIngs.Count == 0) {
			Vector3 pos = ing.go.transform.position;
			ing.go.transform.position = new Vector3(RXRandom.Range(0.15f*viewWidth,0.85f*viewWidth),pos.y,pos.z);
		}

		// a GC every 10 emits keeps a spike from forming
		if (totalEmitted%10 == 0) {
			// A forced collection runs on every tenth emit. This spreads collection cost into
			// small regular steps.
			GC.Collect();
		}
	}

	private IngType retType;
	private float dt;
	private Ingredient burgerTop;
	private Vector3 topPos;
	// returns the ingredient to put on top ot the burger stack, or None
	public IngType UpdateIngredients(IngredientStack burger) {
		retType = IngType.None;
		
		// dampen the jitter from frame fluctuations
		dt = Time.deltaTime*speedConst;

		burgerTop = burger.Top();
		// Top() returns null on an empty stack, so a stack must hold at least its bottom bun
		// before this runs.
		topPos = burgerTop.go.transform.position;
		
		Vector3 newPos = new Vector3();
		for (int i = 0; i < fallingIngredients.Count; i++) {
			Ingredient ing = fallingIngredients[i];
			
			// update pos
			Vector3 oldPos = ing.go.transform.position;
			newPos.x = oldPos.x;

			if (isReplaying) {
				newPos.y = oldPos.y - replayFallSpeed*dt;
			}
			else {
				newPos.y = oldPos.y - fallSpeed*dt;
			}
			
			newPos.z = oldPos.z;
			
			// deal with boundaries for fall off
			if (newPos.y < fallLimitPos.position.y) {
				PlayController.instance.IngMissed(ing);
				fallingIngredients.RemoveAt(i);
				// The index is stepped back after the removal so the next ingredient, which
				// shifted into this slot, is not skipped.
				i--; // compensate for the removal just above
				// give it another go
				ReturnToCloud(ing);
				
				continue;
			}
			
			ing.go.transform.position = newPos;
			
			// end update pos

			// now check for collision with the top ingredient on the stack, if we haven't landed 
			if (retType == IngType.None && newPos.y >= topPos.y && Mathf.Abs(newPos.y - topPos.y) < hitZone && Mathf.Abs(newPos.x - topPos.x) < tipZone) {

				// check that it's close enough, we are sorta fudging the y coord here 
				if (newPos.y >= topPos.y && Mathf.Abs(newPos.y - topPos.y) < hitZone && Mathf.Abs(newPos.x - topPos.x) < hitZone) {

					// this "lands" the ingredient
					fallingIngredients.RemoveAt(i);
					i--; // compensate for the removal just above

					// remove any spinning
					ing.spinning = 0;
					burger.AddIngredient(ing, this);
					retType = ing.GetType();

					if (ing.IsSauce()) {
						ing.SetFallingImg(false);
					}

					// update the top bun lookups
					burgerTop = burger.Top();
					// The top is refreshed after a landing, so later pieces in the same frame test
					// against the new top.
					topPos = burgerTop.go.transform.position;
				} 

				// check if it's in the tilt range and hasn't been tilt already
				else if (ing.spinning == 0 && !ing.IsSauce()) {
					// Pieces in the tip band but outside the hit band start spinning away from the
					// stack's centre. Sauces never spin.
					ing.spinning = (newPos.x < topPos.x) ? 1 : -1;

					if (ing.GetType() == IngType.TopBun) {
						Log.Out("WHOA");
						NBSoundManager.PlaySound("whoa", 5f);
					}
				}
			}
			
			// handle the spin animation (after hitting the tilt zone at least)
			if (ing.spinning != 0) {
				// The spin rate scales with fallSpeed even during replays.
				ing.go.transform.Rotate(new Vector3(0f,0f,fallSpeed*1f*ing.spinning*dt));
			}
		}
		
		return retType;
	}

	/// <summary>
	/// Queued replay pieces take priority and drop every 0.1 s. After the last one, the timer
	/// restarts at -2, so live emits pause for an extra 2 s.
	/// </summary>
	public void TryEmit(List<IngType> needed) {
		timeSinceLastEmit += Time.deltaTime;

		if (replayIngs.Count > 0 && timeSinceLastEmit >= replayEmitRateSeconds) {
			timeSinceLastEmit = 0f;

			EmitIngredient(replayIngs[0]);
			replayIngs.RemoveAt(0);

			if (replayIngs.Count == 0) {
				timeSinceLastEmit = -2;
			}
			return;
		}
		
		if (timeSinceLastEmit >= emitRateSeconds) {
			timeSinceLastEmit = 0f;
			// Ingredients are picked at random from spawnable, so SetOrder must have filled it
			// first or the index call fails.
			IngType type = spawnable[RXRandom.Range(0,spawnable.Count)];
			// every nth times we try to emit, send a top bun if there's nothing needed
			if (needed.Count == 0 && RXRandom.Int()%4 == 0) {
				type = IngType.TopBun;
			}

			// emit a helpful ingredient every now and then
			else if ((RXRandom.Int() % 3) == 0 && needed.Count > 0) {
				type = needed[RXRandom.Range(0, needed.Count)];
			}

			EmitIngredient(type);
		}
	}
}
