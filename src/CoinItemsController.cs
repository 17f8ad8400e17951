/*
 * Lays out shop tiles from BankModel in two columns under a container. It spawns each tile from an
 * object pool made in Awake, so Awake must run before AddItems.
 */
using UnityEngine;

public class CoinItemsController : MonoBehaviour {

	[SerializeField]
	private CoinItemView 	CoinItem;

	[SerializeField]
	private GameObject		ContentContainer;

	void Awake () {
		ObjectPool.CreatePool<CoinItemView>(CoinItem);
	}

	public void AddItems() {
		int i 			= 0;
		float offset 	= 0;

		// Even indexes go in the left column at the container's x, and odd indexes 395 units to
		// the right. The row offset drops 125 after each right-hand tile. Items 0 and 1 sit at
		// offset 0, items 2 and 3 at -125, and item 4 at -250.
		foreach (BankItem item in BankModel.items.Values) {
			
			bool isRight = i % 2 == 1;
			float xPos = ContentContainer.transform.position.x + (isRight ? 395 : 0);

			CoinItemView itemView = ObjectPool.Spawn<CoinItemView>(CoinItem);
			// The tile's z is 10 less than the container's, so it draws in front of it.
			itemView.gameObject.transform.position = new Vector3(xPos, ContentContainer.transform.position.y + offset, ContentContainer.transform.position.z - 10);
			itemView.gameObject.transform.parent = ContentContainer.transform;
			itemView.transform.name = "Coin Item " + i;

			//check coins
			string coins	= item.coins != -1 ? ("= " + item.coins) : "No Ads";

			itemView.Init(
				item.id,
				item.identifier,
				item.label,
				coins
			);
			
			i++;

			if(isRight) offset -= 125;
		}
	}

}
