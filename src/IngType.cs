/// <summary>
/// Burger ingredient kinds. The numbers are stored in save strings ("orderProgress") and name the
/// ingredient sprites ("ing" + number), so members keep their order.
/// </summary>
public enum IngType {
	None,
	BottomBun,
	TopBun,
	Beef,
	Cheese,
	Iceberg,
	Pickles,
	Onions,
	Tomato,
	Ketchup,
	Mustard,
	Mayo,
	BBQ,
	Pineapple,
	Bacon,
	Turkey,
	Bean,
	Portobello,
	Avacado,
	Fish,
	Chicken,
	Egg,
	OnionRings,
	Teriyaki
}
