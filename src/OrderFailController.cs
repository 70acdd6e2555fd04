/*
 * Uppercases the failure screen's localized titles once at start and shows the continue cost for a
 * failed burger. The shadow title copies the already uppercased main title, so the two match.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrderFailController : MonoBehaviour
{
	public Text titleLbl;
	public Text titleShadowLbl;

	public Text zapTitleLbl;
	public Text zapContinueLbl;

	public Text restartTitleLbl;
	public Text restartCostLbl;

	public Text zapCostLbl;
	public Text testLbl;
	// Use this for initialization
	void Start()
	{
		AppNavigation.LocalizeTexts(gameObject, false);

		titleLbl.text = titleLbl.text.ToUpper();
		titleShadowLbl.text = titleLbl.text;

		zapTitleLbl.text = zapTitleLbl.text.ToUpper();
		zapContinueLbl.text = zapContinueLbl.text.ToUpper();

		restartTitleLbl.text = restartTitleLbl.text.ToUpper();
		restartCostLbl.text = restartCostLbl.text.ToUpper();
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	public void UpdateWithBurger(IngredientStack burger)
	{
		int cost = ZapCostForBurger(burger);
		zapCostLbl.text = cost.ToString();
	}

	/// <summary>
	/// Returns a cost of 1 whatever burger is passed.
	/// </summary>
	public static int ZapCostForBurger(IngredientStack burger)
	{
		return 1;
	}
}
