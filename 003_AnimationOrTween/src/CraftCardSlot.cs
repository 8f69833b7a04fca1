using UnityEngine;

// Cuando hacen el drop en el slot, si es que este puede recibirlo, le tengo que quitar
// el componente drag, para decirle que ya no se puede arrastrar más, que no tiene que hacer
// nada y responder a los eventos de mouse over.

public class CraftCardSlot : MonoBehaviour {

	/// <summary>
	/// NGUI drop callback; the dropped object is handed to DropObject.
	/// </summary>
	public void OnDrop (GameObject go) {
		DropObject(go);
	}

	public void DropObject (GameObject dropObject) {

		DragableCraftCard dragableCard = dropObject.GetComponent<DragableCraftCard> ();
		// Objects without a DragableCraftCard, or not currently droppable, are ignored.
		if (dragableCard != null && dragableCard.CanBeDropped ) {

			if(dragableCard.view != null) {
				dragableCard.view.SendMessage("SM_OnHover", false);
			}

			Transform placeSlot = dragableCard.transform;
			placeSlot.gameObject.collider.enabled = true;
			// Unparented first and then parented to the slot, then snapped to the slot centre with
			// a fixed collider size and a scale of 0.9.
			placeSlot.parent = null;
			placeSlot.parent = transform;
			placeSlot.position = transform.position;
			placeSlot.collider.GetComponent<BoxCollider>().size = new Vector3(120, 160, 18);
			placeSlot.localScale = new Vector3(0.9f, 0.9f, 1.0f);
			
			dragableCard.CanBeDropped = true;
			Messenger.Broadcast<string>("OnCardToSlotAdded", dragableCard.Card.sku);
			// Lowered by one panel depth once it is placed in the slot.
			placeSlot.gameObject.GetComponent<UIPanel>().depth--;
		}
	}
}
